/*
 * Save service for the game's record, which also acts as the store's saver. Quest, customization
 * and store updates each replace their section of the record and save right away. A new readonly
 * view is built over the current record on each request. Two inspector buttons save a test high
 * score or reset the data.
 */
using Obbera.IcoBitZip.Customization;
using Obbera.IcoBitZip.Quests;
using Obbera.IcoBitZip.Store;
using Obbera.TelbeDex.Hypercasual.Services.Save;
using Obbera.TelbeDex.Services.Stores;
using NaughtyAttributes;

namespace Obbera.IcoBitZip.Save {
    public class IcoBitZipSaveService : BasicHyperCasualSaveService<IcoBitZipSaveData, IcoBitZipSaveReadonly>, ISaver<IcoBitZipStoreState> {
        public int debugHighScoreToSave = 50;
        public override IcoBitZipSaveData DefaultData {
            get {
                IcoBitZipSaveData newData = base.DefaultData;
                // Stamps the default daily quest with today's date, so a new save's quest starts
                // on the current day.
                newData.QuestData.dailyQuest.questDate.Value = System.DateTime.Today;
                return newData;
            }
        }
        public override IcoBitZipSaveReadonly GetReadonlySaveData() {
            return new IcoBitZipSaveReadonly(data);
        }
        public void OnQuestDataUpdated(IcoBitZipQuestService.Data data) {
            this.data.QuestData = data;
            Save();
        }
        public void OnCustomizationDataUpdated(CustomizationService.SaveData saveData) {
            data.CustomizationData = saveData;
            Save();
        }

        IcoBitZipStoreState ISaver<IcoBitZipStoreState>.GetData() {
            return data.StoreData;
        }

        void ISaver<IcoBitZipStoreState>.SaveData(IcoBitZipStoreState data) {
            this.data.StoreData = data;
            Save();
        }
        [Button]
        void DebugSaveNewHighScore() {
            OnNewHighScore(debugHighScoreToSave);
        }
        [Button]
        void DebugResetData() {
            ResetData();
        }
    }
}
