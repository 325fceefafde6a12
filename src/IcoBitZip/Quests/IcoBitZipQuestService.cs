/*
 * Service that owns the single daily quest. Prepare reads the quest record from the save data and
 * builds the quest with the inspector config. The whole quest data is saved each time the quest
 * reports progress. Unity's Update drives the quest's daily reset check.
 */
using Obbera.IcoBitZip.Save;
using Obbera.TelbeDex.Services;
using System;
using UnityEngine;

namespace Obbera.IcoBitZip.Quests {
    public class IcoBitZipQuestService : Service {
        [Serializable]
        public class Data {
            public IcoBitZipQuest.Data dailyQuest;
            public Data() {
            }
        }
        [Serializable]
        public class QuestConfigs {
            public IcoBitZipQuest.Config dailyQuest;
        }

        IcoBitZipSaveService saveService;
        Data saveData;
        IcoBitZipQuest dailyQuest;
        [SerializeField] IcoBitZipQuest.Config questConfigs;

        public IcoBitZipQuest DailyQuest { get => dailyQuest; private set => dailyQuest = value; }

        protected override void OnSpawned() {

        }

        public void Prepare(IcoBitZipSaveService saveService) {
            this.saveService = saveService;
            // Prepare has to run before the first Update, which dereferences DailyQuest. The quest
            // edits this record directly, and the record is then handed back to the save service.
            saveData = saveService.GetReadonlySaveData().QuestData;
            DailyQuest = new IcoBitZipQuest(saveData.dailyQuest, questConfigs);
            DailyQuest.ProgressUpdated += OnQuestUpdated;
        }
        void OnQuestUpdated(IcoBitZipQuest quest) {
            saveService.OnQuestDataUpdated(saveData);
        }
        void Update() {
            DailyQuest.Update();
        }
    }
}
