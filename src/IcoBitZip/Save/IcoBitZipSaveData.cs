/*
 * Serializable save record that extends the base hypercasual data with quest, store and
 * customization sections. Each section is created by its field initializer, so a new record starts
 * with every section present.
 */
using Obbera.IcoBitZip.Customization;
using Obbera.IcoBitZip.Quests;
using Obbera.IcoBitZip.Store;
using Obbera.TelbeDex.Hypercasual.Services.Save;
using System;

namespace Obbera.IcoBitZip.Save {
    [Serializable]
    public class IcoBitZipSaveData : HyperCasualSaveSerializableData {
        public IcoBitZipQuestService.Data QuestData = new IcoBitZipQuestService.Data();
        public IcoBitZipStoreState StoreData = new IcoBitZipStoreState();
        public CustomizationService.SaveData CustomizationData = new CustomizationService.SaveData();

    }
}
