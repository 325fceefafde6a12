/*
 * Fires an EventService event by its serialized id, either automatically in Start when autoFire is
 * set or whenever Fire is called. The service is looked up again on each call.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Events
{
    public class FireEvent : MonoBehaviour
    {
        [SerializeField] private string eventID;
        [SerializeField] private bool autoFire;

        private void Start()
        {
            if (autoFire)
                Fire();
        }

        public void Fire()
            => ServiceManager.Get<EventService>().OnEvent(this.eventID);
    }
}
