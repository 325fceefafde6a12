/*
 * Holds one save record of type T under dataID through the persistence service. Prepare loads the
 * record, or builds it from DefaultData when it is absent. In the editor with loadInEditMode off,
 * Prepare instead overwrites the stored record with defaults. Save writes the current data back.
 */
using Obbera.TelbeDex.Services.Persistence;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Save {
    public class SimpleGameSaveService<T> : Service {
        [SerializeField] private T defaultData;
        [SerializeField] private string dataID;
        [SerializeField] private bool loadInEditMode = true;

        protected T data = default(T);

        private PersistenceService persistenceService;
        private bool prepared;

        public SimpleGameSaveService() {
            // Defaults the key to T's type name; a value serialized in the inspector replaces it.
            dataID = typeof(T).Name;
        }

        public bool ShouldLoadData => loadInEditMode || !Application.isEditor;

        public virtual T DefaultData => defaultData;

        protected override void OnSpawned() {
        }

        protected void Prepare(PersistenceService persistenceService) {
            this.persistenceService = persistenceService;

            InitializeSaveData();
            
            prepared = true;
        }

        private void InitializeSaveData() {
            if (ShouldLoadData) {
                data = persistenceService.GetOrBuild<T>(dataID, DefaultData);
            } else {
                ResetData();
            }
        }

        protected void ResetData() {
            // Data is read back from persistence after saving, rather than keeping the DefaultData
            // reference.
            persistenceService.AlterAndSave(dataID, DefaultData);
            data = persistenceService.Get<T>(dataID);
        }

        public override void Verify() {
        }

        protected void Save() {
            persistenceService.AlterAndSave(dataID, data);
        }
    }
}
