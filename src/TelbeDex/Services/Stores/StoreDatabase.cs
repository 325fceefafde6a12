/*
 * Builds live unlockable items from the configured assets, one per asset in list order, passing
 * unlocked as true when the asset's Id is among the saved ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obbera.TelbeDex.Services.Stores.Unlockables;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Stores {
	public class
		StoreDatabase<TUnlockable, TAsset, TWallet> : ScriptableObject
		where TUnlockable : UnlockableItem<TUnlockable, TAsset, TWallet>
		where TAsset : UnlockableItemAsset<TUnlockable, TAsset, TWallet> {
		[SerializeField] private List<TAsset> unlockables;

        public TUnlockable[] Load(HashSet<string> unlockedIds) {
			return unlockables.Select(asset => {
				bool unlocked = CheckAsset(unlockedIds, asset);
				// An empty set passes unlocked as false for every asset.
				return asset.GenerateItem(unlocked);
			}).ToArray();
		}

        private static bool CheckAsset(HashSet<string> unlockedIds, TAsset asset) {
			return unlockedIds.Contains(asset.Id);
		}
	}
}
