/*
 * Popup that closes itself when the active scene's game begins. OnInit gets the canvas group, then
 * the game service, then subscribes to GameBegun; the handler uses both of the first two.
 */
using DG.Tweening;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Audio;
using Obbera.TelbeDex.Services.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    [RequireComponent(typeof(CanvasGroup))]
    public class MainMenuUiPopup : Popup {
        private IcoBitZipGameService gameService;
        private CanvasGroup canvasGroup;

        public override void Verify() { }

        protected override void OnBeforeHide() { }

        protected override void OnInit() {
            SetupComponents();
            SetupServices();
            SetupEvents();
        }

        private void SetupComponents() {
            canvasGroup = GetComponent<CanvasGroup>();
        }

        private void SetupServices() {
            gameService = ServiceManager.Get<IcoBitZipGameService>();
        }

        private void SetupEvents() {
            gameService.ActiveScene.GameBegun += FadeAndHide;
        }

        private void FadeAndHide() {
            // Interaction is turned off at once, so clicks during the 0.3 second fade are ignored,
            // and Hide runs when the fade completes.
            canvasGroup.interactable = false;
            canvasGroup.DOFade(0, 0.3f).OnComplete(Hide);
        }
    }
}
