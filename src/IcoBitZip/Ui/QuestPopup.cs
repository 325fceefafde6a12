/*
 * Popup for the daily quest. OnInit takes the quest from the quest service, and Update rewrites
 * the countdown text every frame. The OK button either collects a finished, uncollected reward and
 * refreshes the quest panel, or closes the popup, picking a matching click sound in each case.
 */
using Obbera.IcoBitZip.Quests;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Popups;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.Ui {
    public class QuestPopup : Popup {
        [Header("QuestPopup")]
        [SerializeField] Text cooldownText;
        [SerializeField] DailyQuestDisplayPanel questPanel;
        [SerializeField] Button okButton;
        [SerializeField] OKButtonClickSfx OKButtonSFX;
        [SerializeField] UnityEvent QuestActive;
        [SerializeField] UnityEvent QuestComplete;
        [SerializeField] UnityEvent QuestCollected;
        IcoBitZipQuestService questService;
        IcoBitZipQuest quest;
        public bool CanCollect => quest.HasFinished && !quest.WasCollected;

        public override void Verify() {
        }

        protected override void OnBeforeHide() {
        }

        protected override void OnInit() {
            questService = ServiceManager.Get<IcoBitZipQuestService>();
            quest = questService.DailyQuest;
        }

        private void Awake() {
            okButton.onClick.AddListener(OkClicked);
        }

        void Update() {
            UpdateCooldownTimer();
        }

        void UpdateCooldownTimer() {
            TimeSpan timeToNext = quest.TimeToNextQuest;
            // The fields are not zero-padded, so 3 h 5 min 9 s prints as 3:5:9, and whole days
            // beyond the hours are not shown.
            cooldownText.text = $"RENOVA EM {timeToNext.Hours}:{timeToNext.Minutes}:{timeToNext.Seconds}";
        }
        void OkClicked() {
            if (CanCollect) {
                // The sound id is set before the reward is collected. The popup stays open after
                // collecting and closes only through the other branch.
                OKButtonSFX.setSoundId("ingame-victory");
                quest.CollectReward();
                questPanel.Refresh();
            } else {
                OKButtonSFX.setSoundId("ui-button-negative-click");
                Hide();
            }
        }
    }
}
