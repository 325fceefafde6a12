/*
 * Configuration asset for one unlockable: a string id matched against saved unlocks, an
 * auto-unlock flag, and a factory for the runtime item.
 */
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Stores.Unlockables {
	public abstract class UnlockableItemAsset<TUnlockable, TAsset, TWallet> : ScriptableObject
		where TUnlockable : UnlockableItem<TUnlockable, TAsset, TWallet>
		where TAsset : UnlockableItemAsset<TUnlockable, TAsset, TWallet> {
		/// <summary>
		/// A new GUID is drawn when the object is created; once serialized it persists, and
		/// changing it detaches any saved unlock.
		/// </summary>
		[SerializeField] private string id = Guid.NewGuid().ToString();

		[SerializeField] private bool autoUnlock;

		public string Id => id;
		public bool StartUnlocked => autoUnlock;

		public abstract TUnlockable GenerateItem(bool unlocked);
	}
}
