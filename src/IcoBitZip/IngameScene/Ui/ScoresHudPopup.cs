/*
 * Popup that adds no behaviour of its own: the three required overrides are empty, and the
 * GameObject must have a CanvasGroup.
 */
using Obbera.TelbeDex.Services.Popups;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    [RequireComponent(typeof(CanvasGroup))]
    public class ScoresHudPopup : Popup {
        public override void Verify() {
        }
        protected override void OnBeforeHide() {

        }
        protected override void OnInit() {

        }
    }
}
