/*
 * Holds a flag raised while the pointer is over this object, using the event system's enter and
 * exit callbacks and the component as key.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Obbera.TelbeDex.Services.Flags.FlagRaisers
{
    public class RaiseFlagWhileMouseOver : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private FlagService service;
        [SerializeField] private string id;

        private void Start()
        {
            service = ServiceManager.Get<FlagService>();
        }

        private void OnDisable()
        {
            // No pointer exit comes once the object is disabled or destroyed.
            if (service != null)
                service.SetFlagToLoweredBy(id, this);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Lowering a flag this component does not hold leaves the flag unchanged, so an exit
            // after OnDisable has no effect.
            service.SetFlagToLoweredBy(id, this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            service.SetFlagToRaisedBy(id, this);
        }
    }
}
