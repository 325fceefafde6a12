/*
 * Keeps a short column of rooms stacked upward on the grid. Rooms come from the queue in order,
 * then at random from the pool, and each new room sits directly above the last. The list ends with
 * the next room, so the current room is second to last. Init builds the first two rooms; Advance
 * leaves the current room, adds one and enters the next.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Obbera.Grids;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.Rooms {
    public class RoomSpawner {
        [Serializable]
        public class Configs {
            public List<RoomDefinitionAsset> roomQueue;
            public List<RoomDefinitionAsset> roomPool;
        }

        private const int StartSize = 2;
        /// <summary>
        /// After a room is added, rooms are removed from the front while the count is six or more,
        /// so at most five remain.
        /// </summary>
        private const int DeleteSize = 6;
        
        private Configs configs;
        private WorldGrid grid;
        private Transform roomsParent;
        private RoomBuilderService roomBuilder;

        private int prevOffset;
        
        private Vector2Int pos;
        private int index;

        private List<Room> rooms = new List<Room>();

        public RoomSpawner(Configs roomConfigs, WorldGrid worldGrid, Transform roomsParent) {
            configs = roomConfigs;
            this.grid = worldGrid;
            this.roomsParent = roomsParent;
        }

        public Room CurrentRoom => rooms[rooms.Count - 2];

        public Room NextRoom => rooms[rooms.Count - 2 + 1];

        public void Init() {
            roomBuilder = ServiceManager.Get<RoomBuilderService>();

            for ( int i = 0; i < StartSize; i++ ) {
                SpawnNext();
            }
            
            CurrentRoom.OnPlayerEntered();
        }

        public Room Advance() {
            CurrentRoom.OnPlayerLeft();
            SpawnNext();
            CurrentRoom.OnPlayerEntered();
            return CurrentRoom;
        }

        private void SpawnNext() {
            var def = GetNextRoom();

            AdvancePosition(def);

            var name = "Room" + index;
            
            // Only the first room gets a bottom wall.
            var room = roomBuilder.BuildRoomOnGrid(grid, def, pos, roomsParent, index == 0, name);

            rooms.Add(room);

            if ( index >= StartSize) {
                // Rooms added after the first two rise from 20 units below their place over one
                // second.
                room.transform.DOMove(Vector3.down * 20, 1).SetRelative().From();
            }

            prevOffset = def.halfSize.y;

            while ( rooms.Count >=  DeleteSize) {
                UnityEngine.Object.Destroy(rooms[0].gameObject);
                rooms.RemoveAt(0);
            }

            index++;
        }

        private void AdvancePosition(RoomDefinition def) {
            if ( index > 0 ) {
                // Origins are spaced by the two half heights. A room of half height 4 at y 0
                // followed by one of half height 3 puts the second at y 7, so their rows, -3 to 4
                // and 5 to 10, meet without a gap.
                pos += Vector2Int.up * def.halfSize.y;
            }

            pos += Vector2Int.up * prevOffset;
        }
        
        private RoomDefinition GetNextRoom() {
            if ( index < configs.roomQueue.Count ) {
                return configs.roomQueue[index].data;
            }

            return configs.roomPool.RandomItem().data;
        }
    }
}
