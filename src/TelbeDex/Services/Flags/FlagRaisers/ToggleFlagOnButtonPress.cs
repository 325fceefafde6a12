/*
 * Flips a flag between held and released by this component on each click of the required Button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.TelbeDex.Services.Flags.FlagRaisers
{
    [RequireComponent(typeof(Button))]
    public class ToggleFlagOnButtonPress : MonoBehaviour
    {
        private FlagService flagService;
        [SerializeField] private string id;
        private Button button;
        /// <summary>
        /// Mirrors whether this component currently holds the flag; Toggle reads it to pick the
        /// next state.
        /// </summary>
        private bool isRaised;
        
        private void Start()
        {
            flagService = ServiceManager.Get<FlagService>();
            
            //attach to on click
            button = GetComponent<Button>();
            button.onClick.AddListener(()=>
            {
                Toggle();
            });
        }

        public void Toggle()
        {
            if (isRaised)
            {
                SetOff();
            }
            else
            {
                SetOn();
            }
        }

        /// <summary>
        /// SetOn and SetOff are public so other code can force a state; calling SetOn twice still
        /// counts as one holder, because the flag keeps its holders in a set.
        /// </summary>
        public void SetOn()
        {
            flagService.SetFlagToRaisedBy(id, this);
            isRaised = true;
        }

        public void SetOff()
        {
            flagService.SetFlagToLoweredBy(id, this);
            isRaised = false;
        }
        
        
    }
}
