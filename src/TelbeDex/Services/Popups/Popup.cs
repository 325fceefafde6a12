/*
 * Base for popups created by PopupService. Init stores the service, runs the subclass's Verify and
 * OnInit, and returns a Handle. Hiding from inside the popup goes through the service by the
 * popup's type. Handle.HidePopup runs OnBeforeHide, raises OnHidden and destroys the object.
 */
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Popups
{
    public abstract class Popup : MonoBehaviour
    {
        #region Parameters
        [Header("Popup Configs")]
        [SerializeField] private bool fadesBG;
        public bool FadesBG => fadesBG;
        
        [SerializeField] private bool blocksInput;
        public bool BlocksInput => blocksInput;

        [SerializeField] private string canvasID;
        public string CanvasID => canvasID;
        [SerializeField] private string layerID;
        public string LayerID => layerID;
        
        private PopupService service;
        #endregion
        
        #region Methods

        public Handle Init(PopupService service)
        {
            this.service = service;
            
            Verify();
            OnInit();

            return new Handle(this);
        }

        private void CompleteHiding()
        {
            OnHidden?.Invoke(this);

            Destroy(gameObject);
        }
        #endregion

        #region Externals

        public void Hide()
        {
            // Identifies the popup to the service only by its concrete type.
            service.HidePopup(GetType());
        }

        public class Handle
        {
            public Popup Popup { get; private set; }
            
            public Handle(Popup popup)
            {
                Popup = popup;
            }

            public void HidePopup()
            {
                Popup.OnBeforeHide();
                // CompleteHiding is private but reachable here because Handle is nested in Popup.
                Popup.CompleteHiding();
            }
        }
        #endregion
        
        #region AbstractMethods

        public abstract void Verify();
        protected abstract void OnInit();
        protected abstract void OnBeforeHide();
        
        #endregion

        #region Delegates
        
        public event Action<Popup> OnHidden;
        #endregion
    }
}
