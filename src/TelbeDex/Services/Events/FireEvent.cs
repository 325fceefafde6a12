using System.Runtime.CompilerServices;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Events
{
    public class FireEvent : MonoBehaviour
    {
        [SerializeField] private string eventID;
        [SerializeField] private bool autoFire;

        /// <summary>
        /// Fires in Start whatever autoFire is set to.
        /// </summary>
        private void Start()
        {
            Fire();
        }

        public void Fire()
            => ServiceManager.Get<EventService>().OnEvent(this.eventID);
    }
}
