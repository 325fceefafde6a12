/*
 * Shows the daily quest's state and plays its collect animation. Start fetches the services and
 * the quest, then Refresh picks one of three views. An unfinished quest shows its description and
 * orb progress, a finished uncollected one runs the collect sequence, and a collected one fires
 * only the instant event. The collect sequence raises a "quest-collecting" flag for its whole
 * length and refreshes the panel when it is done.
 */
using DG.Tweening;
using Obbera.IcoBitZip.Quests;
using Obbera.IcoBitZip.Save;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Audio;
using Obbera.TelbeDex.Services.Flags;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.Ui {
    public class DailyQuestDisplayPanel : MonoBehaviour {
        [Header("QuestPopup")] [SerializeField]
        private Text descriptionText;

        [SerializeField]
        private Image progressFill;

        [SerializeField]
        private Text progressText;

        [SerializeField]
        private Transform content;

        [SerializeField]
        private ParticleSystem collectParticles;

        private AudioService audioService;
        private FlagService flagService;

        [SerializeField]
        private UnityEvent QuestActive;

        [SerializeField]
        private UnityEvent QuestComplete;

        [SerializeField]
        private UnityEvent QuestCollectedInstant;

        private IcoBitZipQuestService questService;
        private IcoBitZipQuest quest;
        /// <summary>
        /// Set by Refresh, so when Refresh already ran before Start, Start does not refresh again.
        /// </summary>
        private bool wasInitialized;

        /// <summary>
        /// True for a finished quest whose reward has not yet been taken.
        /// </summary>
        public bool CanCollect => quest.HasFinished && !quest.WasCollected;

        private void Start() {
            questService = ServiceManager.Get<IcoBitZipQuestService>();
            audioService = ServiceManager.Get<AudioService>();
            flagService = ServiceManager.Get<FlagService>();

            quest = questService.DailyQuest;
            
            if (!wasInitialized) {
                Refresh();
            }
        }

        public void Refresh() {
            Debug.Log("Refresh was called");
            ShowQuest();
            wasInitialized = true;
        }

        private void ShowQuest() {
            if ( !quest.HasFinished ) {
                ShowActiveQuest();
                return;
            }

            ShowCompleteQuest();
        }

        private void ShowActiveQuest() {
            QuestActive.Invoke();
            descriptionText.text = quest.Description;
            UpdateProgressIndicators();
        }

        private void UpdateProgressIndicators() {
            progressFill.fillAmount = quest.ProgressPercent;
            // The progress text reads collected over required, for example 3/10.
            progressText.text = $"{quest.CollectedOrbs}/{quest.RequiredOrbs}";
        }

        private void ShowCompleteQuest() {
            // A finished quest still updates its bar and count before the collected or collecting
            // view is shown.
            UpdateProgressIndicators();
            if ( !quest.WasCollected ) {
                ShowCollectableQuest();
                return;
            }

            ShowCollectedQuestInstant();
        }

        private void ShowCollectedQuestInstant() {
            QuestCollectedInstant.Invoke();
        }

        private void ShowCollectableQuest() {
            QuestComplete.Invoke();
            DoCollectSequence();
        }

        public void DoCollectSequence() {
            flagService.SetFlagToRaisedBy("quest-collecting", this);
            var sequence = DOTween.Sequence();
            // Timeline: a one second wait, the victory sound, then the fill blinks for seven 0.15
            // second yoyo loops (about 1.05 seconds, ending faded because the count is odd). Then
            // come the particles, the reward, one more second, and the content shrinks to zero
            // over half a second, about 3.6 seconds in all.
            sequence.PrependInterval(1);
            sequence.AppendCallback(PlayVictorySound);
            sequence.Append(progressFill.DOFade(0, 0.15f).SetLoops(7, LoopType.Yoyo));
            sequence.AppendCallback(collectParticles.Play);
            // The reward is granted after the particles start, partway through the animation, not
            // at its end, unless OK already claimed it meanwhile.
            sequence.AppendCallback(() => { if (CanCollect) quest.CollectReward(); });
            sequence.AppendInterval(1);
            sequence.Append(content.DOScale(0, 0.5f));
            sequence.OnComplete(OnFinishedCollect);
        }

        private void OnFinishedCollect() {
            // Lowers the flag raised in DoCollectSequence, then Refresh redraws the panel from the
            // quest's current state.
            flagService.SetFlagToLoweredBy("quest-collecting", this);
            Refresh();
        }

        private void PlayVictorySound() {
            audioService.SoundEffectTriggered("ingame-victory");
        }
    }
}
