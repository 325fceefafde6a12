/*
 * Builds a room on the world grid from a RoomDefinition, spawning skin prefabs for floor, walls,
 * door and listed items as children of a new room object. BuildRoomOnGrid stores its arguments in
 * fields that every build step reads, so the steps run in a fixed order. The room must exist
 * before SpawnAt parents pieces to it, and the min and max cells must be set before the floor,
 * walls and door use them.
 */
using System.Collections.Generic;
using Obbera.Grids;
using Obbera.TelbeDex.Services;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms {
    public class RoomBuilderService : Service {
        [SerializeField]
        private RoomSkin skin;

        [SerializeField]
        private Room roomPrefab;

        private Transform parent;
        private string roomName;
        private WorldGrid grid;
        private RoomDefinition def;
        private Dictionary<RoomItem, GameObject> loadedSkin;
        private Vector2Int origin;
        private Vector2Int minPoint;
        private Vector2Int maxPoint;
        private bool hasFrontWall;
        private Room room;

        /// <summary>
        /// The skin's item-to-prefab map is loaded once, and SpawnAt looks each item up in it, so
        /// every item a room uses needs an entry.
        /// </summary>
        protected override void OnSpawned() {
            loadedSkin = skin.Load();
        }

        public Room BuildRoomOnGrid(WorldGrid grid, RoomDefinition def, Vector2Int origin, Transform parent, bool hasFrontWall = false, string name = null) {
            this.grid = grid;
            this.def = def;
            this.origin = origin;
            this.parent = parent;
            this.hasFrontWall = hasFrontWall;

            this.roomName = name;

            BuildEmptyRoom();
            SetupHelperVecs();
            BuildGround();
            BuildWalls();
            BuildDoor();
            SpawnItems();

            return room;
        }

        private void BuildEmptyRoom() {
            room = Instantiate(roomPrefab, parent);
            room.Init(def, origin);

            if ( this.roomName != null ) {
                room.gameObject.name = roomName;
            }
            
            room.transform.position = grid.GridToWorld(origin);
        }

        private void BuildDoor() {
            // The door goes on the top row at the last column of the front gap, which is x = 2
            // with default values.
            var doorPos = maxPoint;
            doorPos.x = def.frontHoleEnd;

            var door = SpawnAt(doorPos.x, doorPos.y, RoomItem.Door).GetComponent<Doors.Door>();
            door.Init(def.doorRequirement);
            room.Door = door;
        }

        private void SetupHelperVecs() {
            // For halfSize (5,4) this gives cells -4..5 by -3..4, ten by eight, matching
            // Room.Size.
            minPoint = Vector2Int.zero - def.halfSize + Vector2Int.one;
            maxPoint = Vector2Int.zero + def.halfSize;
            
        }

        private void BuildGround() {
            var item = RoomItem.GroundTile;

            for ( int i = minPoint.x; i <= maxPoint.x; i++ ) {
                for ( int j = minPoint.y; j <= maxPoint.y; j++ ) {
                    SpawnAt(i, j, item);
                }
            }
        }

        private void BuildWalls() {

            var item = RoomItem.Wall;

            for ( int i = minPoint.x; i <= maxPoint.x; i++ ) {
                for ( int j = minPoint.y; j <= maxPoint.y; j++ ) {
                    // The left, right and top rows are always walls, and the bottom row is a wall
                    // only when hasFrontWall is set. The top row leaves a gap from frontHoleStart
                    // to frontHoleEnd, by default four cells from -1 to 2.
                    var onBorder = i == minPoint.x || (hasFrontWall && j == minPoint.y) || i == maxPoint.x || j == maxPoint.y;
                    var inFrontHole = i >= def.frontHoleStart && i <= def.frontHoleEnd && j == maxPoint.y;
                    if ( onBorder && !inFrontHole) {
                        SpawnAt(i,j, item);
                    }
                }
            }
        }

        private void SpawnItems() {
            // Listed items are spawned after the floor and walls, in addition to whatever already
            // sits in those cells.
            foreach ( var entry in def.entries ) {
                SpawnAt(entry.pos.x, entry.pos.y, entry.item);
            }
        }

        private GameObject SpawnAt(int i, int j, RoomItem item) {
            var vec = new Vector2Int(i,j);
            var obj = Instantiate(loadedSkin[item], room.transform);
            // Local cells are offset by the room origin; the pieces are parented to the room, so
            // they rise and are destroyed with it.
            obj.transform.position = grid.GridToWorld(ToWorldGrid(vec));

            return obj;
        }

        private Vector2Int ToWorldGrid(Vector2Int localPos) {
            return localPos + origin;
        }
    }
}
