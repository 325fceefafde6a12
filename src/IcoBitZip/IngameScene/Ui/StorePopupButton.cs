/*
 * PopupButton bound to the store menu popup, with an empty init hook.
 */
using Obbera.TelbeDex.Services.Popups;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    public class StorePopupButton : PopupButton<StoreMenuPopup>{
        protected override void OnInit() {
        }
    }
}
