/*
 * Abstract asset that holds an unlockable's store sprite and cost, with the cost defaulting to 10
 * in the inspector.
 */
using Obbera.TelbeDex.Services.Stores.Unlockables;
using UnityEngine;

namespace Obbera.IcoBitZip.Store.Unlockables {
    public abstract class IcoBitZipUnlockableAsset : UnlockableItemAsset<IcoBitZipUnlockable, IcoBitZipUnlockableAsset, IIcoBitZipStoreWallet> {
        [SerializeField] Sprite storeSprite;
        [SerializeField] int cost = 10;

        public int Cost => cost;

        public Sprite StoreSprite => storeSprite;
    }
}
