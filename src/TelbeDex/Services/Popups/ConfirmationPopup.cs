/*
 * Popup that asks the user to confirm an action, with header, explanation and button captions
 * supplied by Setup. OnInit runs during Popup.Init, wiring the buttons and writing the texts, so
 * Setup has to come first. Confirming hides the popup and then calls the stored callback;
 * cancelling or closing only hides it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.TelbeDex.Services.Popups
{
    public class ConfirmationPopup : Popup
    {
        private Action ConfirmCallback;
        private string headerMessage, explanationMessage, okMessage, cancelMessage;
        private bool invert;
        
        [SerializeField] private Text headerText;
        [SerializeField] private Text explanationText;
        [SerializeField] private Text okText;
        [SerializeField] private Text cancelText;
        [SerializeField] private Button okButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Button closeButton;

        public override void Verify()
        {
        }

        protected override void OnBeforeHide()
        {
            
        }
        
        protected override void OnInit()
        {
            // invert swaps the buttons' roles: okButton then cancels and cancelButton confirms,
            // while each caption stays on its own button.
            if (invert == false)
            {
                okButton.onClick.AddListener(OnConfirmClicked);
                if (cancelButton != null) //in some popup it may not be present
                {
                    cancelButton.onClick.AddListener(OnCancelClicked);
                }
            }
            else
            {
                okButton.onClick.AddListener(OnCancelClicked);
                if (cancelButton != null) //in some popup it may not be present
                {
                    cancelButton.onClick.AddListener(OnConfirmClicked);
                }
            }
            
            if(closeButton != null)
                closeButton.onClick.AddListener(OnCancelClicked);


            if (cancelText != null)
            {
                cancelText.text = cancelMessage;
            }
            
            if (okText != null)
            {
                okText.text = okMessage;
            }

            // Unlike the caption texts, these two have no null check and must be assigned.
            explanationText.text = explanationMessage;
            headerText.text = headerMessage;

        }

        /// <summary>
        /// Only stores values; nothing on screen changes until OnInit reads them.
        /// </summary>
        public void Setup(Action confirmCallback, string headerMessage, string explanationMessage, string okMessage = "Ok", string cancelMessage = "Cancel", bool invert = false)
        {
            ConfirmCallback = confirmCallback;
            this.headerMessage = headerMessage;
            this.explanationMessage = explanationMessage;
            this.okMessage = okMessage;
            this.cancelMessage = cancelMessage;
            this.invert = invert;
            
        }

        private void OnCancelClicked()
        {
            Hide();
        }

        private void OnConfirmClicked()
        {
            Hide();
            ConfirmCallback();
        }
    }
}
