/*
 * Store popup that builds one SkinButton for each skin in the store's unlockables and slides its
 * window in and out. OnInit fetches the flag and store services and fills the content. Start then
 * tweens the window in from the closed reference position. Two flags track state: the open flag is
 * raised on opening and lowered when closing starts, and the animating flag is lowered once the
 * open tween finishes. Hide runs after the close tween ends.
 */
using DG.Tweening;
using Obbera.IcoBitZip.Store;
using Obbera.IcoBitZip.Store.Unlockables;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Flags;
using Obbera.TelbeDex.Services.Popups;
using Obbera.TelbeDex.Utils.Extensions;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    public class StoreMenuPopup : Popup {
        [Header("Configs")]
        [SerializeField] private SkinButton skinButtonPrefab;
        [Header("References")]
        [SerializeField] Button CloseButton;
        [SerializeField] Transform Window;
        [SerializeField] Transform Content;
        [SerializeField] Transform ClosedPosRef;


        FlagService flagService;
        IcoBitZipStoreService storeService;
        private void Setup() {
            FetchServices();
            SetupUi();
        }

        void FetchServices() {
            flagService = ServiceManager.Get<FlagService>();
            storeService = ServiceManager.Get<IcoBitZipStoreService>();
        }

        void SetupUi() {
            CloseButton.onClick.AddListener(StartClosing);
            foreach(UnlockableSkin skin in storeService.AllUnlockables.OfType<UnlockableSkin>()) {
                GameObjectExtensions.InstantiateConfigured<SkinButton>(skinButtonPrefab, Content, b => b.Prepare(skin));
            }
        }

        void StartOpening() {
            // From() makes the tween start at the closed position and end at the window's current
            // local position, so the position set in the layout is the open one.
            Window.DOLocalMove(ClosedPosRef.localPosition, 0.3f).From().OnComplete(OnOpened);
            flagService.SetFlagToRaisedBy("ui-store-open", this);
            flagService.SetFlagToRaisedBy("ui-store-open-animating", this);
        }

        private void OnOpened() {
            flagService.SetFlagToLoweredBy("ui-store-open-animating", this);
        }

        void StartClosing() {
            flagService.SetFlagToLoweredBy("ui-store-open", this);
            // This moves in world space to the closed reference, whereas the opening tween uses
            // local space.
            Window.DOMove(ClosedPosRef.position, 0.3f).OnComplete(OnClosed);
        }

        void OnClosed() {
            Hide();
        }

        void Start() {
            StartOpening();
        }

        public override void Verify() {
        }

        protected override void OnBeforeHide() {
        }

        protected override void OnInit() {
            Setup();
        }
    }
}
