/*
 * Serializable store state that adds no fields to its base and serves as the store section of the
 * save record.
 */
using Obbera.TelbeDex.Services.Stores;
using System;

namespace Obbera.IcoBitZip.Store {
    [Serializable]
    public class IcoBitZipStoreState : StorePersistentState {

    }
}
