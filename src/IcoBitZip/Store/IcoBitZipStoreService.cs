/*
 * Store service specialised to the game's types. Prepare passes this game's save service as the
 * saver, and skins can be looked up by id.
 */
using Obbera.IcoBitZip.Save;
using Obbera.IcoBitZip.Store.Unlockables;
using Obbera.TelbeDex.Services.Stores;
using System.Linq;

namespace Obbera.IcoBitZip.Store {
    public class IcoBitZipStoreService : StoreService<IcoBitZipUnlockable, IcoBitZipUnlockableAsset, IIcoBitZipStoreWallet, IcoBitZipStoreState, IcoBitZipStoreDatabase> {
        public void Prepare(IIcoBitZipStoreWallet wallet, IcoBitZipSaveService saver) {
            base.Prepare(wallet, saver);
        }
        public UnlockableSkin GetSkinById(string id) {
            // Returns null when no skin has the id; if several match, the first in AllUnlockables
            // order wins.
            return AllUnlockables.OfType<UnlockableSkin>().Where(s => s.Id == id).FirstOrDefault();
        }
    }
}
