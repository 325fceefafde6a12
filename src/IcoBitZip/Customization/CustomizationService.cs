/*
 * Tracks the player's active skin and keeps it in save data. Prepare must run first: it stores the
 * store and save services, reads the saved customization data, and applies the saved skin or, when
 * none is recorded, defaultSkin. Each change writes the id back through the save service and then
 * raises ActiveSkinChanged.
 */
using System;
using Obbera.IcoBitZip.Save;
using Obbera.IcoBitZip.Store;
using Obbera.IcoBitZip.Store.Unlockables;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Flags;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.IcoBitZip.Customization
{
    public class CustomizationService : Service
    {
        public event Action<UnlockableSkin> ActiveSkinChanged;

        private IcoBitZipStoreService storeService;
        private IcoBitZipSaveService saveService;
        private SaveData saveData;
        [SerializeField] private UnlockableSkinAsset defaultSkin;

        private UnlockableSkin activeSkin;
        public UnlockableSkin ActiveSkin
        {
            get => activeSkin;
            set
            {
                // Assigning the skin that is already active is ignored, so no save write or event
                // happens.
                if (value == activeSkin) return;
                SetSkin(value);
            }
        }

        protected override void OnSpawned()
        {

        }

        public override void Verify()
        {
            
        }

        public void Prepare(IcoBitZipStoreService storeService, IcoBitZipSaveService saveService)
        {
            this.storeService = storeService;
            this.saveService = saveService;

            saveData = saveService.GetReadonlySaveData().CustomizationData;

            // SaveData starts with an empty id, which means no skin has been chosen yet.
            var skinId = saveData.activeSkinId == string.Empty ? defaultSkin.Id : saveData.activeSkinId;
            SetSkin(storeService.GetSkinById(skinId));
        }

        private void SetSkin(UnlockableSkin skin)
        {
            // The id is saved before activeSkin changes and before the event, so listeners see a
            // state that is already stored.
            saveData.activeSkinId = skin.Id;
            saveService.OnCustomizationDataUpdated(saveData);

            activeSkin = skin;
            ActiveSkinChanged?.Invoke(skin);
        }

        [Serializable]
        public class SaveData
        {
            public string activeSkinId = string.Empty;
        }
    }
}
