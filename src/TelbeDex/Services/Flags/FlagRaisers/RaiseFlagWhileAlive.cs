/*
 * Holds a flag raised while this component lives, from Start until OnDestroy, with the component
 * itself as the holding key.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagRaisers
{
    public class RaiseFlagWhileAlive : MonoBehaviour
    {
        private FlagService service;
        [SerializeField] private string id;

        private void Start()
        {
            service = ServiceManager.Get<FlagService>();
            service.SetFlagToRaisedBy(id, this);
        }

        private void OnDestroy()
        {
            if (service != null)
                service.SetFlagToLoweredBy(id, this);
        }
    }
}
