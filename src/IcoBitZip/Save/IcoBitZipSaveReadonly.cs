/*
 * Read-only view over a save record that exposes the high score, the coins as currency, and the
 * quest and customization sections. The quest section is a class and is returned as the same
 * object, so IcoBitZipQuest edits the wrapped record through it.
 */
using Obbera.IcoBitZip.Customization;
using Obbera.IcoBitZip.Quests;
using Obbera.TelbeDex.Hypercasual.Services.Save;

namespace Obbera.IcoBitZip.Save {
    public class IcoBitZipSaveReadonly : IHyperCasualSaveInformation {
        IcoBitZipSaveData data;

        public IcoBitZipSaveReadonly(IcoBitZipSaveData data) {
            this.data = data;
        }

        public int HighScore => data.HighScore;
        public int Currency => data.Coins;
        public IcoBitZipQuestService.Data QuestData => data.QuestData;
        public CustomizationService.SaveData CustomizationData => data.CustomizationData;

    }
}
