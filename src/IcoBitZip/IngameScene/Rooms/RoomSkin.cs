/*
 * Maps each room item to the prefab spawned for it. Load builds that lookup with ToDictionary, so
 * a repeated item throws ArgumentException.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms
{
    [CreateAssetMenu(menuName = "IcoBitZip/RoomSkin")]
    public class RoomSkin : ScriptableObject {
        [System.Serializable]
        public class Entry {
            public GameObject prefab;
            public RoomItem item;
        }

        [SerializeField]
        private Entry[] entries;

        public Dictionary<RoomItem, GameObject> Load() {
            return entries.ToDictionary(e => e.item, e => e.prefab);
        }
    }
}
