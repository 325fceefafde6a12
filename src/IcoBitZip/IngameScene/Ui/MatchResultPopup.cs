/*
 * End-of-match popup: Prepare fetches services, shows the score with a km suffix and the new high
 * score label, and scales the popup in while raising UnityEvents at the animation's start and end.
 * The retry button hides the popup, and before it hides, every callback added with
 * AddCloseListener runs.
 */
using System;
using DG.Tweening;
using Obbera.IcoBitZip.Metagame;
using Obbera.IcoBitZip.Quests;
using Obbera.IcoBitZip.Ui;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Popups;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.IngameScene.Ui {
    public class MatchResultPopup : Popup {
        [SerializeField]
        private UnityEvent GameOverAnimationStart;

        [SerializeField]
        private UnityEvent GameOverAnimationFinished;

        [SerializeField]
        private DailyQuestDisplayPanel questPanel;

        [SerializeField]
        private Text scoreText;

        [SerializeField]
        private Text newHighScoreText;

        [SerializeField]
        private Button retryButton;

        private Action closeListeners;
        private IcoBitZipMetagameService metagameService;
        private IcoBitZipQuestService questService;

        /// <summary>
        /// Prepare calls this before it touches the services or the button.
        /// </summary>
        public void Init() {
            retryButton.onClick.AddListener(ClickedRetry);
            metagameService = ServiceManager.Get<IcoBitZipMetagameService>();
            questService = ServiceManager.Get<IcoBitZipQuestService>();
        }

        public void Start() {
            
        }

        public void AddCloseListener(Action callback) {
            closeListeners += callback;
        }

        public void Prepare(IcoBitZipMatch match) {
            Init();
            GameOverAnimationStart.Invoke();
            scoreText.text = $"{match.GetScore()}km";
            HighScoreTextActive(match);
            // From makes the tween start at zero scale and grow to the popup's current scale over
            // half a second, and GameOverAnimationFinished fires when it ends.
            transform.DOScale(Vector3.zero, 0.5f).From().OnComplete(OnAnimationOver);
        }

        private void HighScoreTextActive(IcoBitZipMatch match) {
            // The label is switched on or off on every call, so an earlier state does not carry
            // over.
            if ( match.BeatHighScore) {
                newHighScoreText.gameObject.SetActive(true);
            }
            else {
                newHighScoreText.gameObject.SetActive(false);
            }
        }

        private void ClickedRetry() {
            Hide();
        }
        
        private void OnAnimationOver() {
            GameOverAnimationFinished.Invoke();
        }

        public override void Verify() { }

        protected override void OnInit() {}

        /// <summary>
        /// Close listeners run before the hide, in the order they were added.
        /// </summary>
        protected override void OnBeforeHide() {
            closeListeners.Invoke();
        }
    }
}
