/*
 * Tests for engine behaviours and helpers: particle and demo effect scripts, grid conversion and
 * snapping, an object pool, collection, vector, color, coroutine and instantiation extensions, and
 * cooldown timers. Each test builds fresh GameObjects, steps simulated time with Run or
 * EngineHost.RunFrame, and then checks positions, active states or returned values against
 * hand-traced numbers. Two values are static and shared across tests:
 * CFX_Demo_RotateCamera.rotating, which its test restores in a finally block, and
 * Application.isPlaying, which the edit-mode grid test switches off and then back on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obbera.Grids;
using Obbera.TelbeDex.Pooling;
using Obbera.TelbeDex.Services.Audio;
using Obbera.TelbeDex.Timers;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using V = UnityEngine.Vector2Int;

namespace Tests
{
    /// <summary>A plain caller's behaviour: coroutine runner, and an Awake that records what it saw.</summary>
    public class UtilitiesProbe : MonoBehaviour
    {
        /// <summary>
        /// configured is written by the InstantiateConfigured callback. seenInAwake starts at -1,
        /// so reading 7 proves Awake ran only after configuration.
        /// </summary>
        public int configured, seenInAwake = -1;
        private void Awake() => seenInAwake = configured;
    }

    public class UtilitiesTests : EngineTest
    {
        // ---- J20: effect scripts ----

        static ParticleSystem Effect(bool onlyDeactivate)
        {
            // The system does not loop, lasts 1 s and has 0.5 s particle lifetime, so its
            // particles are all dead by about 1.5 s. The tests check just before and well after
            // that point.
            var go = new GameObject("Fx");
            var ps = go.AddComponent<ParticleSystem>();
            ps.loop = false; ps.duration = 1f; ps.lifetime = 0.5f;
            go.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
            return ps;
        }

        [Fact]
        public void AutoDestructShuriken_DestroysItsObject_OnceTheParticlesAreDead()
        {
            var go = Effect(false).gameObject;
            // At 1 s the emission has ended but particles are still alive, so the object must
            // still exist and be active.
            Run(1f);
            Assert.True(go != null && go.activeSelf);
            // Total time is now 2.5 s, past the 1.5 s mark, so the object must have been
            // destroyed, which the Unity null check shows.
            Run(1.5f);
            Assert.True(go == null);
        }

        [Fact]
        public void AutoDestructShuriken_OnlyDeactivate_Deactivates_AndWatchesAgainWhenReEnabled()
        {
            var go = Effect(true).gameObject;
            Run(2.5f);
            Assert.True(go != null);
            Assert.False(go.activeSelf);
            // After re-enabling, 1 s is not yet enough, but 2.5 s in total deactivates it again.
            // This shows the watch restarts on enable instead of firing at once.
            go.SetActive(true);
            Run(1f);
            Assert.True(go.activeSelf);
            Run(1.5f);
            Assert.False(go.activeSelf);
        }

        [Fact]
        public void AutoRotate_TurnsByDegreesPerSecond_InItsSpace()
        {
            Transform Spin(Space space)
            {
                var r = new GameObject("Rot").AddComponent<CFX_AutoRotate>();
                // Turning 90° about z makes the local up point to world -x, while local forward
                // stays +z. The two spaces then give different results.
                r.transform.eulerAngles = new Vector3(0, 0, 90);
                r.rotation = new Vector3(0, 90, 0);
                r.space = space;
                return r.transform;
            }
            var self = Spin(Space.Self);
            var world = Spin(Space.World);
            Run(1f);
            // About its own y (world -x): up stays, forward turns up. About world y: up turns to +z.
            Near(new Vector3(-1, 0, 0), self.up);
            Near(new Vector3(0, 1, 0), self.forward);
            Near(new Vector3(0, 0, 1), world.up);
            Near(new Vector3(1, 0, 0), world.forward);
        }

        [Fact]
        public void RandomDir_DrawsEachAngleBetweenMinAndMax()
        {
            // Yaws from five separate instances are collected. More than one distinct value shows
            // the angle is drawn at random, not fixed at min or max.
            var yaws = new HashSet<float>();
            for (int i = 0; i < 5; i++)
            {
                var d = new GameObject("Dir").AddComponent<CFX_Demo_RandomDir>();
                d.min = new Vector3(10, 100, 0);
                d.max = new Vector3(20, 200, 0);
                Run(1 / 60f);
                var e = d.transform.eulerAngles;
                Assert.InRange(e.x, 9.99f, 20.01f);
                Assert.InRange(e.y, 99.99f, 200.01f);
                // min.z and max.z are both 0. DeltaAngle maps a stored 360 back to 0, so either
                // form passes.
                Assert.InRange(Mathf.DeltaAngle(0, e.z), -0.01f, 0.01f);
                yaws.Add(e.y);
            }
            Assert.True(yaws.Count > 1);
        }

        [Fact]
        public void RandomDirectionTranslate_MovesAlongItsMaskedRandomDirection_PlusBaseDir_AndGravity()
        {
            // This instance keeps its default settings. The test expects it to move only along +z,
            // by at most 30 units in the first second.
            var random = new GameObject("A").AddComponent<CFX_Demo_RandomDirectionTranslate>();
            var fixedDir = new GameObject("B").AddComponent<CFX_Demo_RandomDirectionTranslate>();
            // A zero axis removes the random part, so only baseDir × speed and gravity remain.
            // Expected y after 1 s is 2 − 9.81 = −7.81.
            fixedDir.axis = Vector3.zero;
            fixedDir.baseDir = Vector3.up;
            fixedDir.speed = 2f;
            fixedDir.gravity = true;
            Run(1f);
            var p = random.transform.position;
            Assert.Equal(0f, p.x);
            Assert.Equal(0f, p.y);
            Assert.True(p.z > 0 && p.z <= 30.001f, $"z {p.z}");
            Near(new Vector3(0, 2f - 9.81f, 0), fixedDir.transform.position);
        }

        [Fact]
        public void DemoTranslate_TakesARandomYaw_AndMovesAlongItsRotatedAxis()
        {
            var t = new GameObject("T").AddComponent<CFX_Demo_Translate>();
            t.rotation = Vector3.up;
            t.speed = 3f;
            Run(1f);
            var e = t.transform.eulerAngles;
            // Only yaw may be randomised about the up axis, so pitch and roll must both stay at 0.
            Assert.InRange(Mathf.DeltaAngle(0, e.x) + Mathf.DeltaAngle(0, e.z), -0.01f, 0.01f);
            // At speed 3 for 1 s the object ends 3 units along whatever forward its random yaw
            // gave.
            Near(t.transform.forward * 3f, t.transform.position);
        }

        [Fact]
        public void RotateCamera_OrbitsItsCentre_OnlyWhileRotating()
        {
            // Starting 10 units out along +x at 90° per second, one second is a quarter orbit
            // around the vertical axis. That ends at (0,0,-10), and height stays 0 even though the
            // centre sits at y 5.
            var cam = new GameObject("Cam").AddComponent<CFX_Demo_RotateCamera>();
            cam.rotationCenter = new GameObject("Centre").transform;
            cam.rotationCenter.position = new Vector3(0, 5, 0);
            cam.transform.position = new Vector3(10, 0, 0);
            cam.speed = 90f;
            try
            {
                Run(1f);
                Near(new Vector3(0, 0, -10), cam.transform.position);
                // rotating is static. Clearing it must freeze the camera, and the finally block
                // resets it so other tests see the default.
                CFX_Demo_RotateCamera.rotating = false;
                Run(1f);
                Near(new Vector3(0, 0, -10), cam.transform.position);
            }
            finally { CFX_Demo_RotateCamera.rotating = true; }
        }

        [Fact]
        public void MagnetAttraction_PullsAPieceToItself_AndLeavesOtherTags()
        {
            // The trigger box reaches 5 units each way, so both bodies, at x = ±3, start inside
            // it.
            var magnet = new GameObject("Magnet");
            var box = magnet.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(10, 10, 10);
            magnet.AddComponent<MagnetAttraction>();
            Rigidbody Body(string tag, float x)
            {
                var go = new GameObject(tag) { tag = tag };
                go.transform.position = new Vector3(x, 0, 0);
                go.AddComponent<BoxCollider>();
                return go.AddComponent<Rigidbody>();
            }
            var piece = Body("Piece", 3);
            // The tag "SuperPiece" contains "Piece", yet this body must not move, so the magnet
            // reacts only to the exact tag.
            var other = Body("SuperPiece", -3);
            Run(2f);
            // After 2 s the piece must be on its way but not yet at the centre. After 4.5 s in
            // total it must rest at the magnet's origin.
            Assert.InRange(piece.position.x, 0.01f, 2.99f);
            Run(2.5f);
            Near(Vector3.zero, piece.position);
            Near(new Vector3(-3, 0, 0), other.position);
        }

        // ---- J21: grids ----

        static WorldGrid NewWorldGrid()
        {
            // Grid axis X maps to world (2,0,0) and grid axis Y to world (0,0,3). Grid (gx, gy) is
            // at gx·X + gy·Y from the grid's position.
            var grid = new GameObject("Grid").AddComponent<WorldGrid>();
            grid.configs = ScriptableObject.CreateInstance<GridConfigs>();
            grid.configs.X = new Vector3(2, 0, 0);
            grid.configs.Y = new Vector3(0, 0, 3);
            return grid;
        }

        [Fact]
        public void Grids_ConvertGridToWorldAndBack_SnappingHalvesToEven()
        {
            var grid = NewWorldGrid();
            Near(new Vector3(4, 0, 3), grid.GridToWorld(new Vector2(2, 1)));
            Assert.Equal(new Vector2(2, 1), grid.WorldToGrid(new Vector3(4, 0, 3)));
            // World y 7 is ignored. 5/2 = 2.5 and 1.5/3 = 0.5.
            Assert.Equal(new Vector2(2.5f, 0.5f), grid.WorldToGrid(new Vector3(5, 7, 1.5f)));
            // (5, 4.5) gives grid (2.5, 1.5). Halves round to even, giving (2, 2). The next case
            // gives (3.5, 0.47), which rounds to (4, 0).
            Assert.Equal(new Vector2Int(2, 2), grid.WorldToGridSnapped(new Vector3(5, 0, 4.5f)));
            Assert.Equal(new Vector2Int(4, 0), grid.WorldToGridSnapped(new Vector3(7, 0, 1.4f)));
            // Grid (3.5, 1.5) snaps to (4, 2), which maps back to world (8, 0, 6). The input's
            // height 2 is dropped.
            Near(new Vector3(8, 0, 6), grid.ProjectAndSnap(new Vector3(7, 2, 4.5f)));
            grid.transform.position = new Vector3(1, 0, 1);
            Assert.Equal(new Vector2(2, 1), grid.WorldToGrid(grid.GridToWorld(new Vector2(2, 1))));
            // With the grid moved to (1,0,1), the offset is (4.2, 3.4), giving grid (2.1, 1.13).
            // That snaps to (2, 1), which is world (4,0,3) + (1,0,1) = (5,0,4).
            Assert.Equal(new Vector2Int(2, 1), grid.WorldToGridSnapped(new Vector3(5.2f, 0, 4.4f)));
            Near(new Vector3(5, 0, 4), grid.ProjectAndSnap(new Vector3(5.2f, 0, 4.4f)));

            var plain = new GameObject("Plain").AddComponent<Obbera.Grids.Grid>();
            plain.configs = grid.configs;
            plain.transform.position = new Vector3(1, 1, 1);
            // Grid.GetPosition adds the transform's full position, including its y of 1. (4,0,3) +
            // (1,1,1) = (5,1,4).
            Near(new Vector3(5, 1, 4), plain.GetPosition(new Vector2(2, 1)));
        }

        [Fact]
        public void EditorGridPlace_SnapsToItsCellInEditMode_AndNotWhilePlaying()
        {
            // Application.isPlaying is global. It is set to false here to simulate edit mode and
            // set back to true further down.
            Application.isPlaying = false;
            NewWorldGrid();
            var placed = new GameObject("Placed");
            placed.transform.position = new Vector3(5.2f, 0, 4.4f);
            var place = placed.AddComponent<EditorGridPlace>();
            EngineHost.RunFrame(1 / 60f);
            // (5.2, 4.4) gives grid (2.6, 1.47), which snaps to (3, 1) and world (6, 0, 3).
            Near(new Vector3(6, 0, 3), placed.transform.position);
            Assert.Equal(new Vector2(3, 1), place.GridPos);
            // 0.9/2 = 0.45 rounds to 0, so the object moves to the origin on the next frame.
            placed.transform.position = new Vector3(0.9f, 0, 0);
            EngineHost.RunFrame(1 / 60f);
            Near(Vector3.zero, placed.transform.position);

            Application.isPlaying = true;
            var playing = new GameObject("Playing");
            playing.transform.position = new Vector3(5.2f, 0, 4.4f);
            playing.AddComponent<EditorGridPlace>();
            Run(0.1f);
            // In play mode the component must leave the position as it is.
            Near(new Vector3(5.2f, 0, 4.4f), playing.transform.position);
        }

        // ---- J23: pool ----

        static ObjectPool<SoundEffectPlayer> Pool(int size, float factor, out Transform origin)
        {
            var prefab = new GameObject("SfxPlayer");
            // The prefab is marked as an asset, so FindObjectsOfType later sees only the spawned
            // instances.
            EngineHost.MarkAsset(prefab);
            var player = prefab.AddComponent<SoundEffectPlayer>();
            origin = new GameObject("Origin").transform;
            return new ObjectPool<SoundEffectPlayer>(player, size, origin, factor);
        }

        [Fact]
        public void ObjectPool_StartsInactiveUnderOrigin_SpawnsActive_AndGrowsByItsFactorWhenEmpty_ButAtLeastByOne()
        {
            var pool = Pool(2, 2f, out var origin);
            Assert.All(Enumerable.Range(0, 2), i => Assert.False(origin.GetChild(i).gameObject.activeSelf));
            Assert.True(pool.Spawn().gameObject.activeInHierarchy);
            // FindObjectsOfType skips inactive objects, so only the one spawned player is counted.
            // The idle copies are not.
            Assert.Single(Object.FindObjectsOfType<SoundEffectPlayer>());
            var sizes = new List<int> { origin.childCount };
            for (int i = 0; i < 4; i++) { pool.Spawn(); sizes.Add(origin.childCount); }
            // Spawned objects stay under origin, so childCount is the pool's total size. It
            // doubles each time a spawn finds no idle object: 2, 2, then 4 on the third spawn, 4,
            // then 8 on the fifth.
            Assert.Equal(new[] { 2, 2, 4, 4, 8 }, sizes);

            var empty = Pool(0, 1f, out var origin2);
            Assert.Equal(0, origin2.childCount);
            // With size 0 and factor 1, multiplying would never grow the pool. Each empty spawn
            // still adds at least one, giving 0 → 1 → 2.
            empty.Spawn(); empty.Spawn();
            Assert.Equal(2, origin2.childCount);
        }

        [Fact]
        public void ObjectPool_Despawn_TakesTheObjectBackUnderOrigin_AndTheLongestIdleSpawnsFirst()
        {
            var pool = Pool(2, 2f, out var origin);
            var a = pool.Spawn();
            var b = pool.Spawn();
            // b is moved to another parent to show that Despawn puts it back under origin.
            b.transform.SetParent(new GameObject("Elsewhere").transform);
            pool.Despawn(b);
            pool.Despawn(a);
            Assert.Same(origin, b.transform.parent);
            Assert.False(b.gameObject.activeSelf);
            // b was despawned before a, so the pool hands out idle objects first in, first out.
            Assert.Same(b, pool.Spawn());
            Assert.Same(a, pool.Spawn());
        }

        // ---- J23: collection, vector, color extensions ----

        [Fact]
        public void MatrixWalks_GoByRowsAndColumns_AndOutOfRangeGivesDefault()
        {
            var m = new int[3, 2];
            // The matrix is indexed [x, y] with x in 0..2 and y in 0..1. Each value is 10x + y +
            // 1, so it encodes its own cell.
            m.Foreach((x, y) => m[x, y] = 10 * x + y + 1);
            Assert.Equal(new[] { 2, 12, 22 }, m.GetRow(1));
            Assert.Equal(new[] { 21, 22 }, m.GetCol(2));
            // By row means y is outer: row y = 0 is 1, 11, 21. By column means x is outer.
            Assert.Equal(new[] { 1, 11, 21, 2, 12, 22 }, m.AllByRow());
            Assert.Equal(new[] { 1, 2, 11, 12, 21, 22 }, m.AllByColumn());
            var visited = new List<int>();
            m.Foreach(visited.Add);
            Assert.Equal(m.AllByColumn(), visited);
            // Up increases y: (1,0) = 11, (1,1) = 12. (1,2) is outside, so it yields default 0
            // rather than throwing.
            Assert.Equal(new[] { 11, 12, 0 }, m.GetRange(new Vector2Int(1, 0), Direction.Up, 3));
            Assert.Equal(0, m.ElementAt(new Vector2Int(-1, 0)));

            var wide = new int[5, 4];
            // In the 5×4 array from (2,1), Left is 2 = x and Right is 3 = 5 − 2. Up is 1 and Down
            // is 3 = 4 − 1.
            Assert.Equal(new[] { 2, 3, 1, 3 }, new[] { Direction.Left, Direction.Right, Direction.Up, Direction.Down }
                .Select(d => wide.GetDistanceToBorder(new Vector2Int(2, 1), d)));
            Assert.Equal(3, wide.GetRangeToEnd(new Vector2Int(2, 1), Direction.Right).Count());
            // The walk includes the start cell and runs to the edge. Down from (1,1) goes (1,1),
            // (1,0), and Left from (2,0) goes x = 2, 1, 0.
            Assert.Equal(new[] { 12, 11 }, m.GetRangeToEnd(new Vector2Int(1, 1), Direction.Down));
            Assert.Equal(new[] { 21, 11, 1 }, m.GetRangeToEnd(new Vector2Int(2, 0), Direction.Left));
        }

        [Fact]
        public void RandomPicks_StayInRange_AndReassignmentIsAPermutation()
        {
            var options = new[] { 1, 2, 3 };
            // With 300 draws from three items, all three show up, so every index is reachable.
            var picked = Enumerable.Range(0, 300).Select(_ => options.RandomItem()).ToHashSet();
            Assert.Equal(options, picked.OrderBy(i => i));
            Assert.ThrowsAny<Exception>(() => new int[0].RandomItem());

            var map = Enumerable.Range(0, 20).ToArray().GetReassignment();
            // Keys and values both cover 0..19 exactly once, so the map is a permutation. A
            // repeated input must throw ArgumentException.
            Assert.Equal(Enumerable.Range(0, 20), map.Keys.OrderBy(i => i));
            Assert.Equal(Enumerable.Range(0, 20), map.Values.OrderBy(i => i));
            Assert.ThrowsAny<ArgumentException>(() => new[] { 1, 1 }.GetReassignment());
        }

        [Fact]
        public void CellWalks_FollowTheirDocumentedOrders()
        {
            // Cells packs a flat x, y, x, y list into Vector2Int cells to keep the expected walks
            // short.
            V[] Cells(params int[] xy) => Enumerable.Range(0, xy.Length / 2).Select(i => new V(xy[2 * i], xy[2 * i + 1])).ToArray();
            var c = new V(5, 5);
            // The clockwise square from (5,5) goes down, then left, then up. The counter-clockwise
            // one goes left first.
            Assert.Equal(Cells(5, 5, 5, 4, 4, 4, 4, 5), c.IndicesForDownLeftSquare());
            Assert.Equal(Cells(5, 5, 4, 5, 4, 4, 5, 4), c.IndicesForDownLeftSquare(AngleOrientation.CounterClockwise));
            Assert.Equal(Cells(0, 0, 0, 1, 1, 1, 1, 0), V.zero.IndicesForUpRightSquare());
            Assert.Equal(Cells(0, 0, 1, 0, 1, 1, 0, 1), V.zero.IndicesForUpRightSquare(AngleOrientation.CounterClockwise));
            var d = new V(2, 2);
            // The cells over (2,2) are the row y = 3 from x 1 to 3. Clockwise goes left to right.
            // Climbing order starts at the centre, then left, then right.
            Assert.Equal(Cells(1, 3, 2, 3, 3, 3), d.IndicesOverClockwise());
            Assert.Equal(Cells(2, 3, 1, 3, 3, 3), d.IndicesOverClimbingOrder());
            // The cells under it are y = 1. Clockwise goes right to left, while falling order goes
            // centre, right, left.
            Assert.Equal(Cells(3, 1, 2, 1, 1, 1), d.IndicesUnderClockwise());
            Assert.Equal(Cells(2, 1, 3, 1, 1, 1), d.IndicesUnderFallingOrder());
            // These are the centres of the four quarters of a 4×2 rectangle at the origin. They
            // start at the upper-right quarter and go clockwise.
            Assert.Equal(new[] { new Vector2(3, 1.5f), new Vector2(3, 0.5f), new Vector2(1, 0.5f), new Vector2(1, 1.5f) },
                VectorExtensions.QuadrantCentersOfSquareClockwise(new Vector2(4, 2)));
        }

        [Fact]
        public void IndexBounds_Rounding_AndDirections()
        {
            var m = new int[3, 2];
            // Valid indices need 0 ≤ x < 3 and 0 ≤ y < 2. Both the int pair and the Vector2Int
            // overload are checked.
            Assert.True(m.AcceptsIndex(2, 1));
            Assert.False(m.AcceptsIndex(3, 1));
            Assert.False(m.AcceptsIndex(new V(0, 2)));
            Assert.False(m.AcceptsIndex(-1, 0));
            // Halves round to even: 0.5 → 0, 1.5 → 2.
            Assert.Equal(new V(0, 2), new Vector2(0.5f, 1.5f).RoundToInt());
            Assert.Equal(new Vector2(0, 1), new Vector2(-0.5f, 0.5f).Ceil());
            // |y| = 3 is larger than |x| = 0.5, so the vector counts as vertical.
            Assert.Equal(Orientation.Vertical, new Vector2(0.5f, -3).GetOrientation());
            Assert.Null(((Direction?)null).GetOrientation());
        }

        [Fact]
        public void ColorWith_ChangesOnlyTheNamedChannels()
        {
            var c = new Color(0.1f, 0.2f, 0.3f, 0.4f);
            Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.5f), c.WithValues(a: 0.5f));
            Assert.Equal(new Color(0.1f, 0.9f, 0f, 0.4f), c.WithValues(g: 0.9f, b: 0f));
            // WithRGB replaces the three colour channels and keeps alpha 0.4.
            Assert.Equal(new Color(0.7f, 0.8f, 0.9f, 0.4f), c.WithRGB(0.7f, 0.8f, 0.9f));
        }

        // ---- J23: coroutine, GameObject, general and transform extensions ----

        [Fact]
        public void Coroutines_WaitThenDo_Repeat_AndWaitUntil_StopWithTheirRunner()
        {
            var r = new GameObject("Runner").AddComponent<UtilitiesProbe>();
            int repeated = 0, once = 0, until = 0;
            bool ready = false;
            // The repeated action first fires at 0.5 s and then every 1 s.
            r.WaitThenDoRepeated(0.5f, 1f, () => repeated++);
            r.WaitThenDo(0.5f, () => once++);
            r.WaitUntilThenDo(() => ready, () => until++);
            Run(0.4f);
            Assert.Equal((0, 0, 0), (repeated, once, until));
            Run(0.2f);
            // At 0.6 s both timed actions have fired once. The condition is still false, so the
            // third one waits.
            Assert.Equal((1, 1, 0), (repeated, once, until));
            ready = true;
            Run(1f);
            // At 1.6 s the repeat has fired a second time, at 1.5 s, and the condition action
            // fired once.
            Assert.Equal((2, 1, 1), (repeated, once, until));
            r.gameObject.SetActive(false);
            // With the runner inactive, the repeats due at 2.5 s and 3.5 s must not fire, so its
            // coroutines have stopped.
            Run(2f);
            Assert.Equal(2, repeated);
        }

        [Fact]
        public void LerpOverTime_RisesToTheExactEnd_ThenCallsBack_AndZeroDurationGivesOnlyTheEnd()
        {
            var r = new GameObject("Runner").AddComponent<UtilitiesProbe>();
            var values = new List<float>();
            float atCallback = -1;
            // The arguments are setter, duration 1 s, from 0, to 10, and a callback. The callback
            // records the last value the setter got.
            r.LerpOverTime(values.Add, 1f, 0f, 10f, () => atCallback = values[^1]);
            Run(0.5f);
            Assert.InRange(values[^1], 3f, 7f);
            Run(1f);
            // The last value must be exactly 10, not short by a frame, and the values must never
            // decrease.
            Assert.Equal(10f, atCallback);
            Assert.Equal(values.OrderBy(v => v), values);
            var zero = new List<float>();
            r.LerpOverTime(zero.Add, 0f, 0f, 10f);
            Run(0.1f);
            // A zero duration must still deliver just the end value, once.
            Assert.Equal(new[] { 10f }, zero);
        }

        [Fact]
        public void AnimateImage_LoopsOnTheImage_AndAnimateSprite_RunsOnTheCaller()
        {
            var r = new GameObject("Runner").AddComponent<UtilitiesProbe>();
            var s = new[] { Sprite.Create(null, new Rect(), Vector2.zero), Sprite.Create(null, new Rect(), Vector2.zero) };
            var img = new GameObject("Img").AddComponent<Image>();
            var sr = new GameObject("Sr").AddComponent<SpriteRenderer>();
            r.AnimateImage(img, 0.5f, s);
            r.AnimateSprite(sr, 0.5f, s);
            // With frames of 0.5 s, 0.6 s shows the second frame, and 1.1 s wraps back to the
            // first.
            Run(0.6f);
            Assert.Same(s[1], img.sprite);
            Run(0.5f);
            Assert.Same(s[0], img.sprite);
            img.gameObject.SetActive(false);
            sr.gameObject.SetActive(false);
            Run(0.5f);
            // The image animation stops with its inactive image. The sprite animation runs on the
            // still-active caller, so it moves on to frame two at 1.6 s.
            Assert.Same(s[0], img.sprite);
            Assert.Same(s[1], sr.sprite);
        }

        [Fact]
        public void InstantiateConfigured_ConfiguresBeforeAwake_AndKeepsThePrefabsActiveState()
        {
            var prefab = new GameObject("Prefab");
            EngineHost.MarkAsset(prefab);
            var probe = prefab.AddComponent<UtilitiesProbe>();
            // Inside the callback the instance is inactive. Awake is therefore held back until
            // configuration is done.
            var inst = probe.InstantiateConfigured(new GameObject("Parent").transform, p => { Assert.False(p.gameObject.activeSelf); p.configured = 7; });
            Assert.Equal(7, inst.seenInAwake);
            Assert.True(inst.gameObject.activeSelf && prefab.activeSelf);

            prefab.SetActive(false);
            var hidden = probe.InstantiateConfigured(p => p.configured = 1);
            // An inactive prefab yields an inactive instance and stays inactive itself.
            Assert.False(hidden.gameObject.activeSelf || prefab.activeSelf);
        }

        [Fact]
        public void InstantiateConfigured_WhenConfigureThrows_RestoresThePrefab_AndRethrows()
        {
            var prefab = new GameObject("Prefab");
            EngineHost.MarkAsset(prefab);
            prefab.AddComponent<UtilitiesProbe>();
            // The exception must come out unchanged. The prefab must be active again and no active
            // probe may remain.
            Assert.Throws<InvalidOperationException>(() => prefab.InstantiateConfigured(g => throw new InvalidOperationException()));
            Assert.True(prefab.activeSelf);
            Assert.Empty(Object.FindObjectsOfType<UtilitiesProbe>());
        }

        [Fact]
        public void GeneralAndTransformExtensions_DoWhatTheirCommentsState()
        {
            // Empty and null are rejected, but whitespace counts as valid input.
            Assert.False("".IsValidInput());
            Assert.False(((string)null).IsValidInput());
            Assert.True(" ".IsValidInput());
            // Alpha 0.2 is not written, so the tag holds only six hex digits for RGB.
            Assert.Equal("<color=#FF0000>text</color>", "text".ColoredSingleLine(new Color(1, 0, 0, 0.2f)));

            var parent = new GameObject("Parent");
            parent.transform.position = new Vector3(5, 0, 0);
            parent.transform.localScale = new Vector3(2, 2, 2);
            var child = parent.AddEmptyChild("Child");
            Assert.Same(parent.transform, child.parent);
            // The child is parented, but its world position stays at the origin, not at the
            // parent's (5,0,0).
            Near(Vector3.zero, child.position);

            child.SetGlobalScale(new Vector3(4, 1, 6));
            // Under a parent scaled 2, a world scale of (4,1,6) needs local scale (2, 0.5, 3).
            Near(new Vector3(2, 0.5f, 3), child.localScale);
            Near(new Vector3(4, 1, 6), child.lossyScale);
        }

        // ---- J23: timers ----

        [Fact]
        public void Timers_CountFromTheirStart_GoNegativeWhenOverdue_AndTimeSpansKeepMilliseconds()
        {
            var overdue = new CooldownTimer(DateTime.Now.AddSeconds(-10), TimeSpan.FromSeconds(4));
            Assert.True(overdue.IsFinished);
            // The timer started 10 s ago with a 4 s cooldown, so 4 − 10 = −6 s remain. The range
            // allows for clock drift.
            Assert.InRange(overdue.Remaining.TotalSeconds, -6.5, -5.5);
            var running = new CooldownTimer(DateTime.Now.AddSeconds(-1), TimeSpan.FromSeconds(4));
            Assert.False(running.IsFinished);
            // Started 1 s ago with 4 s total, about 3 s remain.
            Assert.InRange(running.Remaining.TotalSeconds, 2.5, 3.01);
            Assert.True(new CooldownTimer(DateTime.Now, TimeSpan.Zero).IsFinished);

            // A definition as the inspector stores it.
            var definition = JsonUtility.FromJson<CooldownDefinition>("{\"cooldownTime\":{\"minutes\":2}}");
            // A 2-minute cooldown started 1 minute ago leaves about 60 s.
            Assert.InRange(definition.GetTimer(DateTime.Now.AddMinutes(-1)).Remaining.TotalSeconds, 59, 60.01);

            var precise = new TimeSpan(2, 3, 4, 5, 6) + TimeSpan.FromTicks(1234);
            // 1234 ticks is 0.1234 ms. The serializable span keeps whole milliseconds and drops
            // these ticks.
            Assert.Equal(new TimeSpan(2, 3, 4, 5, 6), new SerializableTimeSpan(precise).Value);
            Assert.InRange(SerializableTimeSpan.TimeSince(DateTime.Now.AddHours(-1)).Value.TotalMinutes, 59.99, 60.01);
        }

        [Fact]
        public void GetDirection_TheLargerAxisDecides_AndTiesGiveNone()
        {
            // |3| is larger than |−1|, so x decides, giving Right. In the next case |−4| wins,
            // giving Down.
            Assert.Equal(Direction.Right, new Vector2(3, -1).GetDirection());
            Assert.Equal(Direction.Down, new Vector2(1, -4).GetDirection());
            // Equal magnitudes, including the zero vector, give no direction.
            Assert.Null(new Vector2(1, 1).GetDirection());
            Assert.Null(Vector2.zero.GetDirection());
        }

        [Fact]
        public void Shuffled_KeepsTheElements_AndLeavesTheInputAlone()
        {
            var input = Enumerable.Range(0, 50).ToArray();
            var shuffled = input.Shuffled();
            // The source array keeps its order, so Shuffled returns a new sequence holding the
            // same elements.
            Assert.Equal(Enumerable.Range(0, 50), input);
            Assert.Equal(input, shuffled.OrderBy(i => i));
        }
    }
}
