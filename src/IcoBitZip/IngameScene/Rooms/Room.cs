/*
 * Runtime record of one placed room: Init stores its definition, grid origin and full size (twice
 * halfSize), and player entry and exit are passed on to the room's Door, which must be assigned
 * first.
 */
using Obbera.IcoBitZip.IngameScene.Doors;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms {
    public class Room : MonoBehaviour {
        private RoomDefinition def;

        public Vector2Int Size { get; private set; }

        public Vector2Int Position { get; private set; }

        public Vector2Int StartPosition => Position - new Vector2Int(0, def.halfSize.y);

        public Door Door { get; set; }

        public void Init(RoomDefinition def, Vector2Int pos) {
            this.def = def;
            Size = def.halfSize * 2;
            Position = pos;
        }

        public void OnPlayerEntered() {
            Door.OnPlayerEnteredRoom();
        }

        public void OnPlayerLeft() {
            Door.OnPlayerLeftRoom();
        }
    }
}
