/*
 * Shows the high score from the metagame service in this object's Text. The text component is
 * taken in Awake and the service in Start, which fills the text once and then again on each
 * HighScoreUpdated; OnDestroy unsubscribes.
 */
using Obbera.IcoBitZip.Metagame;
using Obbera.TelbeDex.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    [RequireComponent(typeof(UnityEngine.UI.Text))]
    public class HighScoreIndicator : MonoBehaviour {
        private UnityEngine.UI.Text text;

        private IcoBitZipMetagameService metaGameService;

        private void Awake() {
            text = GetComponent<UnityEngine.UI.Text>();
        }

        private void Start() {
            metaGameService = ServiceManager.Get<IcoBitZipMetagameService>();
            metaGameService.HighScoreUpdated += OnHighScoreChanged;
            UpdateHighScore();
        }

        private void OnDestroy() {
            metaGameService.HighScoreUpdated -= OnHighScoreChanged;
        }

        /// <summary>
        /// The passed score is ignored, and the text is reread from the service.
        /// </summary>
        private void OnHighScoreChanged(int score) {
            UpdateHighScore();
        }

        private void UpdateHighScore() {
            text.text = metaGameService.HighScore.ToString();
        }
    }
}
