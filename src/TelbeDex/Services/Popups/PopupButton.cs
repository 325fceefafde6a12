/*
 * Button component that opens a popup of type T through PopupService on click and lets subclasses
 * fill it in through PreparePopup. Start wires the click, then calls the subclass's OnInit.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.TelbeDex.Services.Popups
{
    [RequireComponent(typeof(Button))]
    public abstract class PopupButton<T> : MonoBehaviour where T : Popup
    {
        private PopupService popupService;
        private Button button;

        
        #region UnityMethods

        void Start()
        {
            Initialize();
        }
        #endregion

        #region Methods

        private void Initialize()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(SpawnPopup);
            
            OnInit();
        }

        private void GetService()
        {
            popupService = ServiceManager.Instance.GetService<PopupService>();
        }

        private void SpawnPopup()
        {
            // The service is fetched on the first click, not in Start.
            if (popupService == null)
            {
                GetService();
            }
            popupService.SpawnOrGetPopup<T>(PreparePopup);
        }

        #endregion

        #region Virtuals
        protected abstract void OnInit();

        /// <summary>
        /// The default leaves the popup as spawned.
        /// </summary>
        protected virtual void PreparePopup(T popup)
        {
        }
        #endregion
    }
}
