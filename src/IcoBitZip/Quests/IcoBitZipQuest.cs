/*
 * Daily orb-collecting quest backed by a save record that it edits in place and by a fixed config.
 * The constructor subscribes to completed matches, and each match's collected orbs are added to
 * progress until the required count is reached. Update, called from outside, resets the record
 * when the calendar day differs from the stored quest day. Events announce reset, progress,
 * completion and collection, so listeners can persist the data or pay out the prize.
 */
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Timers;
using System;
using UnityEngine;

namespace Obbera.IcoBitZip.Quests {
    public class IcoBitZipQuest {
        [System.Serializable]
        public class Data {
            public SerializableDateTime questDate;
            public int questOrbs;
            public bool wasCollected;
            public Data() {
                questDate = new SerializableDateTime(DateTime.Today);
                questOrbs = 0;
                wasCollected = false;
            }
            public Data(DateTime questDate, int questOrbs, bool wasCollected) {
                this.questDate = new SerializableDateTime(questDate);
                this.questOrbs = questOrbs;
                this.wasCollected = wasCollected;
            }
        }

        [System.Serializable]
        public class Config {
            public string Description;
            public int RequiredOrbs = 100;
            public int Prize = 25;
        }

        Data data;
        Config configs;
        public IcoBitZipQuest(Data data, Config configs) {
            this.data = data;
            this.configs = configs;
            StartListeners();
        }

        public DateTime QuestDay {
            get {
                return data.questDate.Value;
            }
            private set {
                data.questDate.Value = value;
            }
        }
        /// <summary>
        /// Time remaining until one day after the stored quest date, measured against local time.
        /// It goes negative if the day has passed and Update has not yet reset the quest.
        /// </summary>
        public TimeSpan TimeToNextQuest {
            get {
                DateTime questExpiration = data.questDate.Value.AddDays(1);
                return questExpiration - DateTime.Now;
            }
        }
        public bool HasFinished => data.questOrbs >= configs.RequiredOrbs;
        /// <summary>
        /// This value is not clamped, so 120 of 100 orbs gives 1.2, while CollectedOrbs reports
        /// 100.
        /// </summary>
        public float ProgressPercent => data.questOrbs / (float)configs.RequiredOrbs;
        public int CollectedOrbs => Mathf.Min(data.questOrbs, configs.RequiredOrbs);
        public int RequiredOrbs => configs.RequiredOrbs;
        public bool WasCollected { get => data.wasCollected; private set => data.wasCollected = value; }
        public int Prize => configs.Prize;
        public string Description => configs.Description;
        public bool CanCollect => HasFinished && !WasCollected;

        public event QuestFunction ResetByDay;
        public event QuestFunction ProgressUpdated;
        public event QuestFunction Completed;
        public event QuestFunction Collected;

        public void StartListeners() {
            Metagame.IcoBitZipMetagameService metagameService = ServiceManager.Get<Metagame.IcoBitZipMetagameService>();
            metagameService.MatchCompleted += OnMatchComplete;
        }

        void OnMatchComplete(Metagame.IcoBitZipMatch match) {
            OnOrbsCollected(match.GetCollectedOrbs());
        }

        public void Update() {
            CheckQuestDay();
        }

        void CheckQuestDay() {
            // Any difference triggers a reset, including a clock moved back to an earlier day.
            if(DateTime.Today != QuestDay) {
                OnDayChanged();
            }
        }

        /// <summary>
        /// No CanCollect check is made here; QuestPopup checks it before calling.
        /// </summary>
        public void CollectReward() {
            WasCollected = true;
            // Progress is raised before Collected, so the save listener already sees wasCollected
            // set.
            OnProgressUpdated();
            Collected?.Invoke(this);
        }

        void OnDayChanged() {
            Reset();
        }

        /// <summary>
        /// The record is written in place, so the shared save data sees the new day, zero orbs and
        /// an uncollected reward.
        /// </summary>
        void Reset() {
            data.questDate.Value = DateTime.Today;
            data.questOrbs = 0;
            data.wasCollected = false;
            ResetByDay?.Invoke(this);
            OnProgressUpdated();
        }

        public void OnOrbsCollected(int orbs) {
            // Progress stops once the target is reached, so Completed fires only on the call that
            // crosses it. For example, 90 + 30 with 100 required stores 120 and completes, and
            // later matches add nothing.
            if (HasFinished) return;
            data.questOrbs += orbs;
            OnProgressUpdated();
            if (HasFinished) {
                OnFinished();
            }
        }

        void OnProgressUpdated() {
            ProgressUpdated?.Invoke(this);
        }

        void OnFinished() {
            Completed?.Invoke(this);
        }
    }
}
