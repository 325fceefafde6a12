/*
 * Covers the example scene's rooms and camera, room import from images, and the robot's
 * presentation. Climb steers the robot like a player: each frame it reads the robot's cell and
 * heading and presses a key only when a turn is needed. Wall finds walls by snapping every Wall's
 * world position to a grid cell. Each test assigns scene from StartScene, and Mover and Cell read
 * through it, so those helpers only work after that assignment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using Obbera.Grids;
using Obbera.IcoBitZip.IngameScene;
using Obbera.IcoBitZip.IngameScene.PlayerModule;
using Obbera.IcoBitZip.IngameScene.Rooms;
using Obbera.IcoBitZip.IngameScene.Vfx;
using Obbera.TelbeDex.Services;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>J4 rooms and camera, J5 room import, J22 the robot's presentation; on the example scene.</summary>
    public class RoomsTests : EngineTest
    {
        private IcoBitZipIngameScene scene;
        private GridMover Mover => scene.PlayerBody.Mover;
        /// <summary>
        /// The integer cell the robot is snapped to; GridPos is the continuous position used for
        /// the camera checks.
        /// </summary>
        private Vector2Int Cell => Mover.SnappedGridPos;

        /// <summary>
        /// Scans every Wall in the scene on each call.
        /// </summary>
        private bool Wall(Vector2Int c) => Object.FindObjectsOfType<Wall>().Any(w => scene.WorldGrid.WorldToGridSnapped(w.transform.position) == c);

        /// <summary>Plays like a player: up the door column x = 1, around walls in the way, until done.</summary>
        private void Climb(Func<bool> done, float seconds = 40)
        {
            var up = Vector2Int.up;
            for (int f = 0; !done(); f++)
            {
                // Fails once seconds × 60 frames have run or the robot dies, and reports the cell
                // it was stuck in.
                Assert.True(f < seconds * 60 && !scene.Player.IsDead, $"stuck or dead at {Cell}");
                var c = Cell;
                var d = Mover.Direction;
                KeyCode k = KeyCode.None;
                // Heading up, it turns right when blocked or left of column 1, and turns left when
                // right of column 1 with the left cell and the cell above it free. Heading
                // sideways, it turns up once it reaches column 1 and the cell above is free. For
                // example, moving right at x = 0 goes on, and at x = 1 with a free cell above it
                // turns up.
                if (d == Vector2.up)
                    k = Wall(c + up) || c.x < 1 ? KeyCode.RightArrow
                        : c.x > 1 && !Wall(c + Vector2Int.left) && !Wall(c + Vector2Int.left + up) ? KeyCode.LeftArrow : k;
                else if ((d == Vector2.right ? c.x >= 1 : c.x <= 1) && !Wall(c + up)) k = KeyCode.UpArrow;
                if (k != KeyCode.None) Input.PressKey(k);
                Program.Frames(1);
            }
        }

        /// <summary>
        /// The camera pivot in fractional grid units.
        /// </summary>
        private Vector2 Pivot => scene.WorldGrid.WorldToGrid(Object.FindObjectOfType<Obbera.IcoBitZip.IngameScene.CameraModule.CameraController>().pivot.position);

        private static GameObject Find(string name) => Object.FindObjectsOfType<Transform>().First(t => t.name == name).gameObject;

        /// <summary>
        /// Returns null when no room has the name, and throws if two share it.
        /// </summary>
        private static Room RoomNamed(string name) => Object.FindObjectsOfType<Room>().SingleOrDefault(r => r.name == name);

        // ------------------------------------------------------------------ J4
        [Fact]
        public void Climbing_BuildsRoomsAhead_FromQueueThenPool_RisingFromBelow_KeepingFive()
        {
            scene = StartScene();
            // The scene starts with just two rooms.
            Assert.Equal(new[] { "Room0", "Room1" }, Object.FindObjectsOfType<Room>().Select(r => r.name).OrderBy(n => n));
            int newRooms = 0;
            scene.OnNewRoom += () => newRooms++;
            Key(KeyCode.P);
            Key(KeyCode.P);

            // The first new room is built only after the robot passes room 0's top row.
            Climb(() => newRooms == 1);
            Assert.True(Cell.y > 5, "advances once the top row of room 0 (y 5) is passed");
            var room2 = RoomNamed("Room2");
            Assert.Same(room2, scene.NextRoom);
            Assert.Equal(new Vector2Int(0, 20), room2.Position);
            // The new room starts about 20 units below its place with its door at the same height,
            // then rises; after 1.1 s it sits at grid (0, 20), and the camera pivot is 2 to 4
            // cells above the robot.
            Assert.InRange(room2.transform.position.y, -20.01f, -19.5f);
            Assert.Equal(room2.transform.position.y, room2.Door.transform.position.y, 3);
            Assert.True(Wall(new Vector2Int(0, -4)));
            Run(1.1f);
            Assert.Equal(scene.WorldGrid.GridToWorld(new Vector2(0, 20)), room2.transform.position);
            Assert.InRange(Pivot.y - Mover.GridPos.y, 2, 4);

            Climb(() => newRooms == 4);
            // After four new rooms only five are kept, spaced 10 cells apart, and room 0 has been
            // removed along with its walls.
            var rooms = Object.FindObjectsOfType<Room>().OrderBy(r => r.Position.y).ToArray();
            Assert.Equal(new[] { "Room1", "Room2", "Room3", "Room4", "Room5" }, rooms.Select(r => r.name));
            Assert.False(Wall(new Vector2Int(0, -4)), "room 0's front wall goes with it");
            Assert.Same(rooms[3], scene.CurrentRoom);
            Assert.Equal(new[] { 10, 20, 30, 40, 50 }, rooms.Select(r => r.Position.y));
            // queue: #2, #3 (walls at local x -4, -3 on row 1); pool: #3 or #4
            Assert.Equal(new[] { 2, 3 }, rooms.Take(2).Select(r => r.Door.Requirement));
            Assert.True(Wall(new Vector2Int(-4, 21)));
            Assert.All(rooms.Skip(2), r => Assert.Contains(r.Door.Requirement, new[] { 3, 4 }));
            // The robot is in the fourth of the five rooms: the third room's door is passed, but
            // its own is not.
            Assert.True(rooms[2].Door.Passed && !rooms[3].Door.Passed);
        }

        [Fact]
        public void CameraAndGroundParticles_FitTheRoom_AsTheRobotMovesOn()
        {
            // Room 1 is narrower: a blank 10-wide image gives width 12.
            var narrow = new Texture2D(10, 8) { name = "narrow #1#" };
            for (int x = 0; x < 10; x++)
                for (int y = 0; y < 8; y++) narrow.SetPixel(x, y, Color.white);
            ParticleSystem next = null;
            scene = StartScene(tweak: s =>
            {
                // Swaps the second queued room for the blank 10×8 image, reusing the first room's
                // preset.
                var configs = (RoomSpawner.Configs)Field(s, "roomConfigs");
                var asset = IngameSceneBuilder.SO<RoomDefinitionAsset>("narrow", "texture", narrow, "preset", configs.roomQueue[0].preset);
                asset.Load();
                configs.roomQueue[1] = asset;
                var go = new GameObject("NextGround");
                next = IngameSceneBuilder.Child(go, "Dust").AddComponent<ParticleSystem>();
                // isNext marks these particles as belonging to the upcoming room.
                go.AddComponent<GroundParticles>().isNext = true;
            });
            var current = Object.FindObjectsOfType<GroundParticles>().First(g => !g.isNext).GetComponentInChildren<ParticleSystem>();
            // The radius follows the room, 7 for room 0 and 5 for the narrow one, and radiusSpread
            // is its reciprocal (1/7).
            Assert.Equal((7f, 5f), (current.shape.radius, next.shape.radius));
            Assert.Equal(1f / 7, current.shape.radiusSpread, 4);

            Key(KeyCode.P);
            Climb(() => Cell.y > 5);
            // After the robot enters room 1 the two particle systems swap radii, so the spread
            // becomes 1/5.
            Assert.Equal((5f, 7f), (current.shape.radius, next.shape.radius));
            Assert.Equal(1f / 5, current.shape.radiusSpread, 4);

            // In room 1 (width 12) the pivot stays 5.5 inside it: x within -0.5..0.5.
            Run(0.6f);
            Assert.Equal(0.5f, Pivot.x, 2);
            Key(KeyCode.LeftArrow);
            Until(() => Cell.x == -3);
            Assert.Equal(-0.5f, Pivot.x, 2);
            // The pivot stays about 3 cells above the robot.
            Assert.Equal(Mover.GridPos.y + 3, Pivot.y, 0.5f);
        }

        // ------------------------------------------------------------------ J5
        private static RoomDefinitionAsset Asset(Texture2D tex) =>
            IngameSceneBuilder.SO<RoomDefinitionAsset>(tex.name, "texture", tex, "preset", IngameSceneBuilder.SO<RoomImagePreset>("colors",
                "entries", IngameSceneBuilder.RoomColors.Values.Select(v => new RoomImagePreset.Entry { color = v.color, item = v.item }).ToArray()));

        [Fact]
        public void Load_MapsExactColoursToCells_InsideAWallRing_WithTheNamedRequirement()
        {
            scene = StartScene();
            // The number between the hashes, 4, becomes the door requirement.
            var tex = new Texture2D(4, 6) { name = "room #4#" };
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 6; y++) tex.SetPixel(x, y, Color.white);
            tex.SetPixel(0, 0, Color.red);
            tex.SetPixel(3, 5, Color.yellow);
            tex.SetPixel(1, 2, Color.black);
            // Almost red with alpha 0.99 matches no entry, so that pixel is skipped and a warning
            // is logged.
            tex.SetPixel(2, 3, new Color(1, 0, 0, 0.99f));
            var asset = Asset(tex);
            var log = new StringWriter();
            var stdout = Console.Out;
            // Console output is captured for the warning check and restored in finally, even if
            // Load throws.
            Console.SetOut(log);
            try { asset.Load(); } finally { Console.SetOut(stdout); }

            var def = asset.data;
            Assert.Equal(4, def.doorRequirement);
            Assert.Equal(new Vector2Int(3, 4), def.halfSize);
            // Cell = pixel − (1, 2): pixel (0, 0) becomes (−1, −2). The 24 pixels give 23 entries
            // because one pixel has no match.
            Assert.Equal(23, def.entries.Count);
            RoomItem? At(int x, int y) => def.entries.Where(e => e.pos == new Vector2Int(x, y)).Select(e => (RoomItem?)e.item).SingleOrDefault();
            Assert.Equal(RoomItem.Piece, At(-1, -2));
            Assert.Equal(RoomItem.SuperPiece, At(2, 3));
            Assert.Equal(RoomItem.Wall, At(0, 0));
            Assert.Equal(RoomItem.GroundTile, At(0, -2));
            Assert.Null(At(1, 1));
            Assert.Contains("Warning: No entry found for", log.ToString());

            // Built as the first room: a ring of walls, open on the top row from -1 to 2, where the door is.
            var room = ServiceManager.Get<RoomBuilderService>().BuildRoomOnGrid(scene.WorldGrid, def, new Vector2Int(0, 100), null, true);
            var ring = new HashSet<Vector2Int>();
            // The border of x −2..3 and y −3..4 relative to the room, minus the open top row from
            // −1 to 2.
            for (int x = -2; x <= 3; x++)
                for (int y = -3; y <= 4; y++)
                    if ((x == -2 || x == 3 || y == -3 || y == 4) && !(y == 4 && x >= -1 && x <= 2)) ring.Add(new Vector2Int(x, y + 100));
            // Adds the interior wall from the black pixel at cell (0, 0).
            ring.Add(new Vector2Int(0, 100));
            // Only cells with y ≥ 90 are compared, which leaves out the example scene's own walls.
            var walls = Object.FindObjectsOfType<Wall>().Select(w => scene.WorldGrid.WorldToGridSnapped(w.transform.position)).Where(c => c.y >= 90);
            // Sorting by x·1000 + y gives both sequences the same order for the comparison.
            Assert.Equal(ring.OrderBy(c => c.x * 1000 + c.y), walls.OrderBy(c => c.x * 1000 + c.y));
            Assert.Equal(new Vector2Int(2, 104), scene.WorldGrid.WorldToGridSnapped(room.Door.transform.position));
            Assert.Equal(4, room.Door.Requirement);
        }

        [Fact]
        public void Load_FailsWithoutANumberBetweenHashes()
        {
            // A name without hashes throws ArgumentOutOfRangeException; a non-number between
            // hashes throws FormatException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Asset(new Texture2D(2, 2) { name = "room 4" }).Load());
            Assert.Throws<FormatException>(() => Asset(new Texture2D(2, 2) { name = "room #four#" }).Load());
        }

        // ------------------------------------------------------------------ J22
        [Fact]
        public void Turns_TurnTheRobot_AndLeadTheTutorialArrows()
        {
            scene = StartScene();
            var robot = Find("Robot").transform;
            var arrows = new[] { "up", "down", "left", "right" }.Select(d => Find("Arrow " + d).GetComponent<Renderer>().material).ToArray();
            Color Emission(int i) => arrows[i].GetColor("_EmissionColor");
            // The four arrows start with no emission.
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(Color.clear, Emission(i)));

            void Turn(KeyCode key, float facing, Func<bool> until)
            {
                Key(key);
                Run(0.3f);
                // DeltaAngle handles wraparound, so a yaw of 270 compared with −90 counts as
                // equal, within 1 degree.
                Assert.Equal(0, Mathf.DeltaAngle(facing, robot.localEulerAngles.y), 1);
                Until(until);
            }
            Turn(KeyCode.LeftArrow, -90, () => Cell.x == -2);
            Run(0.6f);
            // After the first turn every arrow glows white, and only the up and down arrows are
            // visible.
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(Color.white, Emission(i)));
            Assert.Equal(new[] { 1f, 1f, 0f, 0f }, arrows.Select(m => m.color.a));
            Turn(KeyCode.UpArrow, 0, () => Cell.y == 0);
            Run(0.5f);
            Assert.Equal(new[] { 0f, 0f, 1f, 1f }, arrows.Select(m => m.color.a));
            Turn(KeyCode.RightArrow, 90, () => Cell.x == 0);
            Assert.Equal(Color.white, Emission(0));
            Turn(KeyCode.DownArrow, 180, () => true);
            Run(0.3f);
            // After the last turn all four arrows keep a faint white emission of alpha 0.3.
            Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(new Color(1, 1, 1, 0.3f), Emission(i)));
        }

        [Fact]
        public void TailSegments_SettleOnTheLastCellsLeft()
        {
            scene = StartScene();
            var left = new List<Vector2Int>();
            // Each cell that is left is inserted at the front, so left[0] is the most recent.
            Mover.GridPosChanged += (prev, cur) => left.Insert(0, prev);
            Key(KeyCode.RightArrow);
            // Goes right to x = 5, up to y = −1, then right until death; the last three cells left
            // are (6, −1), (5, −1) and (5, −2).
            Until(() => Cell.x == 5);
            Key(KeyCode.UpArrow);
            Until(() => Cell.y == -1);
            Key(KeyCode.RightArrow);
            Until(() => scene.Player.IsDead);
            Run(0.5f);
            Assert.Equal(new[] { new Vector2Int(6, -1), new Vector2Int(5, -1), new Vector2Int(5, -2) }, left.Take(3));
            for (int i = 0; i < 3; i++)
                Assert.True(Vector3.Distance(scene.WorldGrid.GridToWorld(left[i]), Find("Segment" + i).transform.position) < 0.01f);
        }

        [Fact]
        public void PlayerEvents_FireOnStartCollectSpendAndDeath_AndTheCounterShowsAndFades()
        {
            scene = StartScene();
            var fired = new List<string>();
            // Hooks the private UnityEvents of the body and the triggers by reflection, recording
            // each firing as "Type.Event".
            foreach (var (obj, names) in new (Component, string[])[] {
                (scene.PlayerBody, new[] { "PieceCountUp", "PieceCountDown", "Dead" }),
                (Object.FindObjectOfType<PlayerTriggers>(), new[] { "Dead", "StartedMoving", "PieceCollect", "PieceSpend" }) })
                foreach (var n in names)
                    ((UnityEvent)Field(obj, n)).AddListener(() => fired.Add(obj.GetType().Name + "." + n));
            var counter = Find("PieceCounter");
            var group = counter.GetComponent<CanvasGroup>();

            Key(KeyCode.LeftArrow);
            // StartedMoving fires as soon as the key is pressed, before any frame runs.
            Assert.Equal(new[] { "PlayerTriggers.StartedMoving" }, fired);
            Until(() => scene.Player.PieceCount == 1); // the piece at (-3, -2)
            // The pair is sorted because the order in which they fire is not checked.
            Assert.Equal(new[] { "PlayerBody.PieceCountUp", "PlayerTriggers.PieceCollect" }, fired.Skip(1).OrderBy(s => s));
            Assert.Equal("1", counter.GetComponent<Text>().text);
            Run(0.25f);
            // The counter is fully shown 0.25 s after the count changes.
            Assert.Equal(1f, group.alpha);

            fired.Clear();
            Climb(() => scene.Player.PieceCount == 0); // pays room 0's door
            Assert.Equal(new[] { "PlayerBody.PieceCountDown", "PlayerTriggers.PieceSpend" }, fired.OrderBy(s => s));
            Assert.Equal("0", counter.GetComponent<Text>().text);
            Run(1.3f);
            // 1.3 s after the count drops to 0, the counter has faded out completely.
            Assert.Equal(0f, group.alpha);

            fired.Clear();
            Until(() => scene.Player.IsDead); // room 1's door wants 2
            Assert.Equal(new[] { "PlayerBody.Dead", "PlayerTriggers.Dead" }, fired.OrderBy(s => s));
        }
    }
}
