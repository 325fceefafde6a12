/*
 * Shows the currency from the metagame service in this object's Text. The text component is taken
 * in Awake and the service in Start, which fills the text once and then again on each
 * CurrencyChanged; OnDestroy unsubscribes.
 */
using Obbera.IcoBitZip.Metagame;
using Obbera.TelbeDex.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class CurrencyIndicator : MonoBehaviour {
        private UnityEngine.UI.Text text;

        private IcoBitZipMetagameService metaGameService;

        private void Awake() {
            text = GetComponent<UnityEngine.UI.Text>();
        }

        private void Start() {
            metaGameService = ServiceManager.Get<IcoBitZipMetagameService>();
            metaGameService.CurrencyChanged += OnCurrencyChanged;
            UpdateText();
        }

        private void OnDestroy() {
            metaGameService.CurrencyChanged -= OnCurrencyChanged;
        }

        /// <summary>
        /// Both arguments are ignored, and the text is reread from the service.
        /// </summary>
        private void OnCurrencyChanged(int result, int delta) {
            UpdateText();
        }

        private void UpdateText() {
            text.text = metaGameService.Currency.ToString();
        }
    }
}
