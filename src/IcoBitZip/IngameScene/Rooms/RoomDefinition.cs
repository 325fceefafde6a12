/*
 * Serializable layout of one room: half size, items placed at room-local cells, the door
 * requirement (3 by default) and the columns of the top-wall gap, -1 through 2 by default.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms
{
    [Serializable]
    public class RoomDefinition {
        [Serializable]
        public class Entry {
            public Vector2Int pos;
            public RoomItem item;

            public Entry() {}

            public Entry(Vector2Int pos, RoomItem item) {
                this.pos = pos;
                this.item = item;
            }
        }

        public Vector2Int halfSize;
        public List<Entry> entries = new List<Entry>();
        public int doorRequirement = 3;
        public int frontHoleStart = -1;
        public int frontHoleEnd = 2;
    }
}
