/*
 * Skin asset, creatable from the asset menu, that holds the player material and produces an
 * UnlockableSkin with the given unlocked state.
 */
using UnityEngine;

namespace Obbera.IcoBitZip.Store.Unlockables {
    [CreateAssetMenu(menuName = "IcoBitZip/Skin")]
    public class UnlockableSkinAsset : IcoBitZipUnlockableAsset {
        [SerializeField] Material playerMaterial;

        public Material PlayerMaterial => playerMaterial;

        public override IcoBitZipUnlockable GenerateItem(bool unlocked) {
            return new UnlockableSkin(this, unlocked);
        }
    }
}
