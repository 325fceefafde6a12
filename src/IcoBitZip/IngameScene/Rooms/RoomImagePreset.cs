/*
 * Maps pixel colors to room items for the image loader. Load builds the lookup with ToDictionary,
 * so two entries with the same color throw ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Obbera.IcoBitZip.IngameScene.Rooms {
    [CreateAssetMenu(menuName = "IcoBitZip/RoomColorsPreset")]
    public class RoomImagePreset : ScriptableObject {
        [Serializable]
        public class Entry {
            public Color color;
            public RoomItem item;
        }

        public Entry[] entries;

        public Dictionary<Color, RoomItem> Load() {
            return entries.ToDictionary(e => e.color, e => e.item);
        }
    }
}
