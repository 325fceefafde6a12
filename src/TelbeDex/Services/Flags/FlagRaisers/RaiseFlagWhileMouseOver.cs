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

        public void OnPointerExit(PointerEventData eventData)
        {
            service.SetFlagToLoweredBy(id, this);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            service.SetFlagToRaisedBy(id, this);
        }
    }
}
