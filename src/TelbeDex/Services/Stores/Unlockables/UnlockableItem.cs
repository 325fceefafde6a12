/*
 * Runtime item built from an asset that tracks whether it is unlocked and announces unlocks
 * through OnUnlocked, passing itself cast to the concrete item type.
 */
namespace Obbera.TelbeDex.Services.Stores.Unlockables {
	public abstract class UnlockableItem<TUnlockable, TAsset, TWallet> where TUnlockable : UnlockableItem<TUnlockable, TAsset, TWallet>
		where TAsset : UnlockableItemAsset<TUnlockable, TAsset, TWallet> {
		public delegate void BasicCallback(TUnlockable item);

		private bool unlocked;
		protected readonly TAsset asset;

		protected UnlockableItem(TAsset asset, bool unlocked) {
			this.asset = asset;
			// Either the saved state or the asset's auto-unlock flag is enough to start unlocked.
			this.unlocked = unlocked || asset.StartUnlocked;
		}

        public event BasicCallback OnUnlocked;
        public string Id => asset.Id;
        public bool IsUnlocked => unlocked;
        public abstract bool CanUnlockWith(TWallet wallet);

        protected abstract void ProcessUnlockWith(TWallet wallet);

        public void UnlockWith(TWallet wallet) {
			// CanUnlockWith is not consulted here, so any check belongs to the caller.
			ProcessUnlockWith(wallet);
			unlocked = true;
			if (OnUnlocked != null) {
				OnUnlocked((TUnlockable) this);
			}
		}
	}
}
