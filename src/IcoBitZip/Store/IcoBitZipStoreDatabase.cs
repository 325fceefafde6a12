/*
 * Store database asset specialised to the game's unlockable, asset and wallet types, and creatable
 * from the IcoBitZip asset menu.
 */
using Obbera.IcoBitZip.Store.Unlockables;
using Obbera.TelbeDex.Services.Stores;
using UnityEngine;

namespace Obbera.IcoBitZip.Store {
    [CreateAssetMenu(menuName ="IcoBitZip/StoreDatabase")]
    public class IcoBitZipStoreDatabase : StoreDatabase<IcoBitZipUnlockable, IcoBitZipUnlockableAsset, IIcoBitZipStoreWallet> {
    }
}
