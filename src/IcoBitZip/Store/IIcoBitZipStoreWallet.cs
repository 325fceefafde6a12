namespace Obbera.IcoBitZip.Store {
    /// <summary>
    /// What the store needs to pay for unlockables.
    /// </summary>
    public interface IIcoBitZipStoreWallet {
        int Currency { get; }
        void SpendCurrency(int amount);
    }
}
