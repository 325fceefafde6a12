/*
 * Generic store that loads items from its database against the saved unlocked ids and persists
 * each new unlock. Prepare must run before AllUnlockables is read: it fetches the save state,
 * builds the items and subscribes to their unlock events.
 */
using System.Collections.Generic;
using Obbera.TelbeDex.Services.Stores.Unlockables;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Stores {
	public class
		StoreService<TUnlockable, TAsset, TWallet, TState, TDataBase> : Service 
		where TUnlockable : UnlockableItem<TUnlockable, TAsset, TWallet>
		where TAsset : UnlockableItemAsset<TUnlockable, TAsset, TWallet>
		where TState : StorePersistentState
		where TDataBase : StoreDatabase<TUnlockable, TAsset, TWallet> {
		[SerializeField] private TDataBase database;

		private TWallet wallet;

		private ISaver<TState> saver;
		private TState saveState;

		private TUnlockable[] unlockables;

		public IEnumerable<TUnlockable> AllUnlockables => unlockables;

		protected void Prepare(TWallet wallet, ISaver<TState> saver) {
			this.wallet = wallet;
			this.saver = saver;

			saveState = saver.GetData();

			LoadConfigs();
		}

        private void LoadConfigs() {
			unlockables = database.Load(saveState.AllUnlockedItems);

			foreach (TUnlockable unlockable in unlockables) {
				unlockable.OnUnlocked += OnItemUnlocked;
			}
		}

        private void OnItemUnlocked(TUnlockable item) {
			// Each unlock appends the id and saves the entire state at once through the saver.
			saveState.OnNewUnlocked(item.Id);
			saver.SaveData(saveState);
		}

        protected override void OnSpawned() {
			 
		}

        public override void Verify() {
			 
		}
    }
}
