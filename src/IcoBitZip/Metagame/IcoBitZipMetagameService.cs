/*
 * Metagame service that creates a new IcoBitZipMatch whenever the base asks for one. It also
 * serves the store as an IIcoBitZipStoreWallet, forwarding currency reads and spending to the base
 * members.
 */
using Obbera.IcoBitZip.Save;
using Obbera.IcoBitZip.Store;
using Obbera.TelbeDex.HyperCasual.Services.CasualMatches;

namespace Obbera.IcoBitZip.Metagame {
    public class IcoBitZipMetagameService : HyperCasualMetagameService<IcoBitZipSaveReadonly, IcoBitZipMatch>, IIcoBitZipStoreWallet {
        protected override IcoBitZipMatch BuildNewMatch() {
            return new IcoBitZipMatch();
        }

        int IIcoBitZipStoreWallet.Currency => Currency;

        void IIcoBitZipStoreWallet.SpendCurrency(int amount) {
            SpendCurrency(amount);
        }
    }
}
