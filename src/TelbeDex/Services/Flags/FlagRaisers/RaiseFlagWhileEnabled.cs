/*
 * Holds a flag raised while this component is enabled, with the component as the key.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagRaisers
{
    public class RaiseFlagWhileEnabled : MonoBehaviour
    {
        private FlagService service;
        [SerializeField] private string id;
        private bool started;
        
        
        private void Start()
        {
            service = ServiceManager.Get<FlagService>();
            started = true;
            service.SetFlagToRaisedBy(id, this);
        }

        private void OnEnable()
        {
            // On first activation OnEnable runs before Start, when service is not yet fetched, so
            // Start makes the first raise instead.
            if(started)
                service.SetFlagToRaisedBy(id, this);
            
        }

        private void OnDisable()
        {
            if(started)
                service.SetFlagToLoweredBy(id, this);
        }
        
    }
    
}
