/*
 * Unlockable skin that exposes its skin asset's player material. The constructor casts the asset,
 * so it must be given an UnlockableSkinAsset.
 */
using UnityEngine;

namespace Obbera.IcoBitZip.Store.Unlockables {
    public class UnlockableSkin : IcoBitZipUnlockable {
        UnlockableSkinAsset skinAsset;
        public UnlockableSkin(IcoBitZipUnlockableAsset asset, bool unlocked) : base(asset, unlocked) {
            skinAsset = (UnlockableSkinAsset)asset;
        }

        public Material Material => skinAsset.PlayerMaterial;

        public void Equip() {

        }
    }
}
