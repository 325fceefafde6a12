/*
 * Purchasable item priced in the metagame currency. The parameterless CanUnlock and Unlock use the
 * metagame service fetched at construction as the wallet. Affordability compares the balance to
 * the cost, and unlocking spends the cost.
 */
using Obbera.IcoBitZip.Metagame;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Stores.Unlockables;
using UnityEngine;

namespace Obbera.IcoBitZip.Store.Unlockables {
    public class IcoBitZipUnlockable : UnlockableItem<IcoBitZipUnlockable, IcoBitZipUnlockableAsset, IIcoBitZipStoreWallet> {
        IcoBitZipMetagameService metagameService;
        protected IcoBitZipUnlockable(IcoBitZipUnlockableAsset asset, bool unlocked) : base(asset, unlocked) {
            metagameService = ServiceManager.Get<IcoBitZipMetagameService>();
        }

        public int Cost => asset.Cost;

        public bool CanUnlock => CanUnlockWith(metagameService);

        public void Unlock() {
            UnlockWith(metagameService);
        }

        public Sprite StoreSprite => asset.StoreSprite;

        public override bool CanUnlockWith(IIcoBitZipStoreWallet wallet) {
            // An equal balance is enough: 10 currency can buy an item costing 10, leaving 0.
            return wallet.Currency >= asset.Cost;
        }

        protected override void ProcessUnlockWith(IIcoBitZipStoreWallet wallet) {
            wallet.SpendCurrency(asset.Cost);
        }
    }
}
