/*
 * Drives one store entry for a skin: it shows the skin's sprite and cost, and a click equips an
 * owned skin, buys and equips an affordable one, or plays an invalid-action sound. Prepare must be
 * called once after the button is instantiated. It fetches the services, wires the button,
 * subscribes to unlock, currency and active-skin changes, and draws the first state. Each of those
 * events only calls Refresh, which picks one of four visual states.
 */
using Obbera.IcoBitZip.Customization;
using Obbera.IcoBitZip.Metagame;
using Obbera.IcoBitZip.Store.Unlockables;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Audio;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    public class SkinButton : MonoBehaviour {
        [Header("Configs")]
        [SerializeField] Sprite notBoughtSprite;
        [SerializeField] Sprite boughtSprite;
        [SerializeField] Sprite equipedSprite;
        [SerializeField] Color buyableColor;
        [SerializeField] Color notBuyableColor;
        [SerializeField] string backSound;

        [Header("Refs")]
        [SerializeField] Text costText;
        [SerializeField] Image skinSprite;
        [SerializeField] Button button;

        [Header("Events")]
        [SerializeField] UnityEvent OnCantBuy;
        [SerializeField] UnityEvent OnCanBuy;
        [SerializeField] UnityEvent OnEnabled;
        [SerializeField] UnityEvent OnEquiped;

        UnlockableSkin skin;
        IcoBitZipMetagameService metagameService;
        AudioService audioService;
        CustomizationService customizationService;
        /// <summary>
        /// Order matters here: the services must be fetched before RegisterEvents subscribes to
        /// them and before Refresh reads the active skin.
        /// </summary>
        public void Prepare(UnlockableSkin skin) {
            this.skin = skin;

            SetupServices();
            SetupUiElements(skin);
            RegisterEvents();
            Refresh();
        }

        void SetupServices() {
            metagameService = ServiceManager.Get<IcoBitZipMetagameService>();
            audioService = ServiceManager.Get<AudioService>();
            customizationService = ServiceManager.Get<CustomizationService>();
        }

        void SetupUiElements(UnlockableSkin skin) {
            skinSprite.sprite = skin.StoreSprite;
            // The cost is shown as plain integer text, so a cost of 10 displays as "10".
            costText.text = "" + skin.Cost;
            button.onClick.AddListener(OnClicked);
        }

        /// <summary>
        /// These branches mirror Refresh except for the equipped case. Clicking the skin that is
        /// already equipped goes through the unlocked branch and assigns it as the active skin
        /// again.
        /// </summary>
        void OnClicked() {
            if (skin.IsUnlocked) {
                audioService.SoundEffectTriggered("ui-button-positive-click");
                customizationService.ActiveSkin = skin;
            } else if (skin.CanUnlock) {
                audioService.SoundEffectTriggered("store-skin-bought");
                // Unlock spends the skin's cost from the metagame wallet. Equipping happens right
                // after, so a single purchase both buys and selects the skin.
                skin.Unlock();
                customizationService.ActiveSkin = skin;
            }
            else {
                audioService.SoundEffectTriggered("ui-button-invalid-action");
            }
        }

        void OnDestroy() {
            UnregisterEvents();
        }

        /// <summary>
        /// Removes the three subscriptions made in RegisterEvents, so events raised after
        /// destruction no longer reach this button.
        /// </summary>
        void UnregisterEvents() {
            skin.OnUnlocked -= OnSkinUnlocked;
            metagameService.CurrencyChanged -= OnCurrencyChanged;
            customizationService.ActiveSkinChanged -= OnSkinChanged;
        }

        void RegisterEvents() {
            skin.OnUnlocked += OnSkinUnlocked;
            metagameService.CurrencyChanged += OnCurrencyChanged;
            customizationService.ActiveSkinChanged += OnSkinChanged;
        }

        void OnSkinChanged(UnlockableSkin obj) {
            Refresh();
        }

        void OnCurrencyChanged(int result, int delta) {
            Refresh();
        }

        /// <summary>
        /// Checks run from most to least specific: equipped beats unlocked, and unlocked beats
        /// affordable. The cost text is hidden for owned skins and otherwise coloured by
        /// affordability. For example, with 8 currency and a cost of 10, the last branch shows the
        /// cost in notBuyableColor.
        /// </summary>
        void Refresh() {
            if(customizationService.ActiveSkin == skin) {
                costText.gameObject.SetActive(false);
                button.image.sprite = equipedSprite;
                OnEquiped.Invoke();
            }
            else if (skin.IsUnlocked) {
                costText.gameObject.SetActive(false);
                button.image.sprite = boughtSprite;
                OnEnabled.Invoke();
            }
            else if(skin.CanUnlock) {
                costText.gameObject.SetActive(true);
                costText.color = buyableColor;
                button.image.sprite = notBoughtSprite;
                OnCanBuy.Invoke();
            } else {
                costText.gameObject.SetActive(true);
                costText.color = notBuyableColor;
                button.image.sprite = notBoughtSprite;
                OnCantBuy.Invoke();
            }
        }

        void OnSkinUnlocked(IcoBitZipUnlockable item) {
            Refresh();
        }
    }
}
