/*
 * Serializable record of unlocked item ids; an id is appended on each unlock and read back as a
 * fresh set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Stores {
    [Serializable]
    public class StorePersistentState {
        [SerializeField] private List<string> unlockedItems = new List<string>();

        /// <summary>
        /// Each access builds a new set, so duplicate ids in the list collapse.
        /// </summary>
        public HashSet<string> AllUnlockedItems => new HashSet<string>(unlockedItems);

        public void OnNewUnlocked(string id) {
            unlockedItems.Add(id);
        }
    }
}
