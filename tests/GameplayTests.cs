/*
 * Runs the game scene built by StartScene and checks it through simulated keys, swipes, taps,
 * clicks and frame steps. The checks cover the service order, the room layout, the robot's idle
 * and moving states, pickups, doors and death, the result and menu popups, and analytics records.
 * Most tests chain several moves, and later steps depend on where earlier ones left the robot, so
 * the durations passed to Key and Swipe are part of each test's path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Example;
using GameAnalyticsSDK;
using Obbera.IcoBitZip;
using Obbera.IcoBitZip.Analytics;
using Obbera.IcoBitZip.Customization;
using Obbera.IcoBitZip.IngameScene;
using Obbera.IcoBitZip.IngameScene.PlayerModule;
using Obbera.IcoBitZip.IngameScene.Rooms;
using Obbera.IcoBitZip.IngameScene.Ui;
using Obbera.IcoBitZip.Metagame;
using Obbera.IcoBitZip.Quests;
using Obbera.IcoBitZip.Save;
using Obbera.IcoBitZip.Store;
using Obbera.InteractableObjects;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Audio;
using Obbera.TelbeDex.Services.Events;
using Obbera.TelbeDex.Services.Flags;
using Obbera.TelbeDex.Services.Layering;
using Obbera.TelbeDex.Services.Persistence;
using Obbera.TelbeDex.Services.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    public class GameplayTests : EngineTest
    {
        /// <summary>
        /// Read from the current Scene each time, so it follows the new scene after a Retry.
        /// </summary>
        private static Vector2 Pos => Scene.PlayerBody.Mover.GridPos;

        private static string TextOf(Component popup, string name) =>
            popup.GetComponentsInChildren<Text>().First(t => t.gameObject.name == name).text;

        /// <summary>
        /// Only direct children of the popup are searched for "NewRecord".
        /// </summary>
        private static bool NewRecordShown(Component popup) =>
            popup.transform.Cast<Transform>().First(t => t.name == "NewRecord").gameObject.activeSelf;

        [Fact]
        public void StartingTheScene_SpawnsServicesInOrder_BuildsTwoRooms_OpensMenuAndHud_AndKeepsTheRobotStill()
        {
            var scene = StartScene();
            // The services are expected as direct children of the ServiceManager in this start
            // order. Children without a Service component are skipped.
            var order = new[] { typeof(FlagService), typeof(LayeringService), typeof(PopupService), typeof(EventService),
                typeof(AudioService), typeof(PlayerPrefsPersistenceService), typeof(IcoBitZipSaveService), typeof(IcoBitZipMetagameService),
                typeof(IcoBitZipQuestService), typeof(IcoBitZipStoreService), typeof(CustomizationService), typeof(AnalyticsService),
                typeof(IcoBitZipGameService), typeof(RoomBuilderService) };
            Assert.Equal(order, ServiceManager.Instance.transform.Cast<Transform>()
                .Select(t => t.GetComponent<Service>()).Where(s => s != null).Select(s => s.GetType()));

            Assert.Equal(new Vector2Int(0, 0), scene.CurrentRoom.Position);
            Assert.True(scene.NextRoom.Position.y > scene.CurrentRoom.Position.y);
            Assert.Equal(2, Object.FindObjectsOfType<Room>().Length);

            Assert.NotNull(Object.FindObjectOfType<MainMenuUiPopup>());
            var hud = Object.FindObjectOfType<ScoresHudPopup>();
            Assert.Equal("0", TextOf(hud, "Currency"));
            Assert.Equal("0", TextOf(hud, "HighScore"));

            // With no input for 60 frames, the robot stays at PlayerStart and no match begins.
            var start = scene.PlayerBody.transform.position;
            Program.Frames(60);
            Assert.Equal(start, scene.PlayerBody.transform.position);
            Assert.Equal((Vector2)IngameSceneBuilder.PlayerStart, Pos);
            Assert.False(scene.HasBegun);
            Assert.Null(Meta.CurrentMatch);
        }

        [Fact]
        public void FirstSidewaysKey_BeginsTheMatch_AndTheRobotClimbsAtItsSpeed()
        {
            var scene = StartScene();
            var menu = Object.FindObjectOfType<MainMenuUiPopup>();
            // The first sideways key begins the match at once and makes the menu non-interactable.
            // The menu then fades: partly transparent after 10 frames, destroyed after 30.
            Key(KeyCode.LeftArrow);
            Assert.True(scene.HasBegun);
            Assert.NotNull(Meta.CurrentMatch);
            Assert.False(menu.GetComponent<CanvasGroup>().interactable);

            var x = Pos.x;
            Program.Frames(10);
            var alpha = menu.GetComponent<CanvasGroup>().alpha;
            Assert.True(alpha > 0 && alpha < 1);
            Program.Frames(20);
            // The 30 frames since x was read are expected to move the robot left by half a
            // second's worth of Configs.Speed.
            Assert.Equal(-scene.PlayerBody.Mover.Configs.Speed * 0.5f, Pos.x - x, 3);
            Assert.Null(Object.FindObjectOfType<MainMenuUiPopup>());

            Key(KeyCode.UpArrow, 1);
            Assert.Equal(Vector2.up, scene.PlayerBody.Mover.Direction);
            // The score is the whole number of rows climbed above the start row, and one second
            // going up climbs at least two.
            Assert.Equal((int)(Pos.y - IngameSceneBuilder.PlayerStart.y), Meta.CurrentMatch.GetScore());
            Assert.True(Meta.CurrentMatch.GetScore() >= 2);
        }

        [Fact]
        public void KeysAlongTheHeading_OrWhileTheStoreFlagIsRaised_AreIgnored()
        {
            var scene = StartScene();
            // Keys along the robot's line of travel, up or down here, neither begin the match nor
            // move it. The same goes for a sideways key while "ui-store-open" is raised.
            Key(KeyCode.UpArrow);
            Key(KeyCode.DownArrow);
            Assert.False(scene.HasBegun);

            var flags = ServiceManager.Get<FlagService>();
            flags.SetFlagToRaisedBy("ui-store-open", this);
            Key(KeyCode.LeftArrow);
            Assert.False(scene.HasBegun);
            Assert.Equal((Vector2)IngameSceneBuilder.PlayerStart, Pos);

            flags.SetFlagToLoweredBy("ui-store-open", this);
            Key(KeyCode.LeftArrow, 0.2f);
            // Right is opposite to the heading left that the previous key set, so it is ignored
            // and the robot keeps going left.
            Key(KeyCode.RightArrow, 0.2f);
            Assert.Equal(Vector2.left, scene.PlayerBody.Mover.Direction);
            Assert.True(Pos.x < IngameSceneBuilder.PlayerStart.x);
        }

        private class Probe : MonoBehaviour
        {
            /// <summary>
            /// Reads the value in LateUpdate, after each frame's Update-time input, so every
            /// frame's value is recorded.
            /// </summary>
            public Func<Vector2> Source;
            public readonly List<Vector2> Seen = new List<Vector2>();
            private void LateUpdate() => Seen.Add(Source());
        }

        [Fact]
        public void FastSwipe_TurnsTheRobotForOneFrame_ASlowDragDoesNot()
        {
            var scene = StartScene(TouchMode.Swipe);
            var swipe = scene.PlayerBody.GetComponent<PlayerSwipeInput>();
            var probe = new GameObject("Probe").AddComponent<Probe>();
            probe.Source = () => swipe.Direction;

            // 400 px in 0.1 s is a fast swipe: exactly one frame reports a leftward direction and
            // turns the robot. 300 px over 1 s reports nothing.
            Program.Swipe(new Vector2(700, 900), new Vector2(300, 900), 0.1f);
            var fired = probe.Seen.Where(d => d != Vector2.zero).ToList();
            Assert.Single(fired);
            Assert.True(fired[0].x < 0 && fired[0].y == 0);
            Assert.Equal(Vector2.left, scene.PlayerBody.Mover.Direction);
            Assert.True(scene.HasBegun);

            probe.Seen.Clear();
            Program.Swipe(new Vector2(500, 600), new Vector2(500, 900), 1f);
            Assert.All(probe.Seen, d => Assert.Equal(Vector2.zero, d));
            Assert.Equal(Vector2.left, scene.PlayerBody.Mover.Direction);

            // With the mouse, each drag is tracked for 0.2 s of its own, whatever the last one took.
            Application.isMobilePlatform = false;
            probe.Seen.Clear();
            Program.Swipe(new Vector2(500, 600), new Vector2(520, 600), 0.15f);
            Program.Swipe(new Vector2(500, 600), new Vector2(520, 600), 0.15f);
            // The two short, slow drags come first; the fast upward drag after them must still be
            // detected.
            Program.Swipe(new Vector2(500, 300), new Vector2(500, 700), 0.1f);
            Assert.Contains(probe.Seen, d => d.y > 0);
        }

        [Fact]
        public void TapBesideTheRobot_TurnsItThatWay_ButNotWhileAUiObjectIsSelected()
        {
            var scene = StartScene(TouchMode.Tap);
            // A screen point 3 world units right of the robot. A click on StoreButton with the
            // mouse there selects a UI object and must not start the match; after closing the
            // store, a tap at that point turns the robot right.
            Vector2 right = Camera.main.WorldToScreenPoint(scene.PlayerBody.transform.position + Vector3.right * 3);
            Input.SetMousePosition(right);
            Program.Click("StoreButton");
            Assert.NotNull(EventSystem.current.currentSelectedGameObject);
            Assert.False(scene.HasBegun);

            Program.Click("CloseButton");
            Program.Frames(60);
            Program.Swipe(right, right, 0);
            Assert.True(scene.HasBegun);
            Assert.Equal(Vector2.right, scene.PlayerBody.Mover.Direction);
        }

        private class Listener : ITriggerListener<PlayerBody>
        {
            public readonly List<string> Calls = new List<string>();
            public void OnObjectEntered(PlayerBody obj) => Calls.Add("in " + obj.name);
            public void OnObjectLeft(PlayerBody obj) => Calls.Add("out " + obj.name);
        }

        [Fact]
        public void PlayerChecker_ReportsABodyOnceOnEnteringAndOnceOnLeaving_ThroughItsHitboxes()
        {
            // The trigger is a 4-unit cube centred at the origin, spanning −2 to 2. The body
            // carries two 0.5-unit hitboxes at local x 0 and 0.5.
            var checkerGo = new GameObject("Checker");
            checkerGo.AddComponent<BoxCollider>().size = Vector3.one * 4;
            checkerGo.GetComponent<BoxCollider>().isTrigger = true;
            var listener = new Listener();
            checkerGo.AddComponent<PlayerChecker>().Init(listener);

            var body = new GameObject("Body");
            body.transform.position = new Vector3(10, 0, 0);
            body.AddComponent<PlayerBody>();
            for (int i = 0; i < 2; i++)
            {
                var hit = new GameObject("Hitbox" + i);
                hit.transform.SetParent(body.transform, false);
                hit.transform.localPosition = new Vector3(i * 0.5f, 0, 0);
                hit.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
                hit.AddComponent<PlayerHitbox>();
            }
            // One frame out at x = 10 registers the body as outside before it moves in.
            Program.Frames(1);

            body.transform.position = Vector3.zero;
            Program.Frames(1);
            // Both hitboxes enter, but the body is reported only once.
            Assert.Equal(new[] { "in Body" }, listener.Calls);
            body.transform.position = new Vector3(2, 0, 0);
            Program.Frames(1);
            // At x = 2 the first hitbox spans 1.75 to 2.25 and still overlaps the trigger, while
            // the second, at 2.25 to 2.75, does not. The body stays in with no "out".
            Assert.Equal(new[] { "in Body" }, listener.Calls);
            body.transform.position = new Vector3(10, 0, 0);
            Program.Frames(1);
            Assert.Equal(new[] { "in Body", "out Body" }, listener.Calls);
        }

        [Fact]
        public void Pieces_AddToTheCountAndTheMatch_SuperPiecesAddASuperOrb_AndPAddsTen()
        {
            var scene = StartScene();
            // Counts spawned copies by their "(Clone)" name.
            int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name + "(Clone)");
            int pieces = Count("Piece"), supers = Count("SuperPiece");
            // Left along the start row onto the piece at (-3, -2).
            Key(KeyCode.LeftArrow, 1.1f);
            Assert.Equal(1, scene.Player.PieceCount);
            Assert.Equal(1, Meta.CurrentMatch.GetCollectedOrbs());
            Assert.Equal(pieces - 1, Count("Piece"));

            // P adds ten pieces but no collected orb to the match.
            Key(KeyCode.P);
            Assert.Equal(11, scene.Player.PieceCount);
            Assert.Equal(1, Meta.CurrentMatch.GetCollectedOrbs());

            // Right to column 0, then up through the door of room 0 to the super piece at (0, 11).
            Key(KeyCode.UpArrow, 0.1f);
            Key(KeyCode.RightArrow, 1.1f);
            Assert.Equal(0, scene.PlayerBody.Mover.SnappedGridPos.x);
            // Reaching the super piece adds one soft currency and removes one super piece, and the
            // robot is alive.
            Key(KeyCode.UpArrow, 4.5f);
            Assert.False(scene.Player.IsDead);
            Assert.Equal(1, Meta.CurrentMatch.GetSoftCurrencyAmount());
            Assert.Equal(supers - 1, Count("SuperPiece"));
        }

        [Fact]
        public void Doors_LetThroughWithEnoughPieces_WallsAndShortDoorsKill_ResultsShowKm_AndRetryStartsAgain()
        {
            var scene = StartScene();
            // The ten pieces from P cover the door's requirement.
            Key(KeyCode.P);
            // Right to column 1, then up through the door of room 0 (needs 1).
            Key(KeyCode.RightArrow, 0.3f);
            Key(KeyCode.UpArrow, 3f);
            var door = Object.FindObjectsOfType<Room>().First(r => r.Position == Vector2Int.zero).Door;
            Assert.True(door.Passed);
            // Passing the door takes its Requirement from the pieces.
            Assert.Equal(10 - door.Requirement, scene.Player.PieceCount);
            Assert.False(scene.Player.IsDead);

            // Left into the side wall of room 1.
            Key(KeyCode.LeftArrow, 4f);
            Assert.True(scene.Player.IsDead);
            var popup = Object.FindObjectOfType<MatchResultPopup>();
            // The first match's score is positive, shown as a number followed by "km", and flagged
            // as a new record.
            int score = Meta.LastMatch.GetScore();
            Assert.True(score > 0);
            Assert.Equal(score + "km", TextOf(popup, "Score"));
            Assert.True(NewRecordShown(popup));

            // Retry builds a new scene with no pieces and the main menu open again.
            Program.Click("RetryButton");
            Program.Frames(2);
            var again = Scene;
            Assert.NotSame(scene, again);
            Assert.Equal(0, again.Player.PieceCount);
            Assert.NotNull(Object.FindObjectOfType<MainMenuUiPopup>());

            // New match: up column 1 with no pieces dies at the door.
            Key(KeyCode.RightArrow, 0.3f);
            Key(KeyCode.UpArrow, 3f);
            Assert.True(again.HasBegun);
            Assert.True(again.Player.IsDead);
            popup = Object.FindObjectOfType<MatchResultPopup>();
            Assert.Equal(Meta.LastMatch.GetScore() + "km", TextOf(popup, "Score"));
            // The second match dies lower down, so its score is lower and no new record is shown.
            Assert.True(Meta.LastMatch.GetScore() < score);
            Assert.False(NewRecordShown(popup));

            // The scene start fired "ingame-started": the first collection after Retry plays the first clip.
            Key(KeyCode.P);
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == IngameSceneBuilder.SuccessiveSound + "-1");
        }

        [Fact]
        public void Analytics_RecordsTheSession_AndEachMatchStartAndCompletionWithItsScore()
        {
            // The record is cleared first so it holds only this test's events.
            GameAnalytics.ClearRecord();
            StartScene();
            Assert.Equal(new[] { "Initialize", "StartSession" }, GameAnalytics.Events);
            Key(KeyCode.RightArrow, 0.3f);
            Key(KeyCode.UpArrow, 3f);
            Assert.True(Scene.Player.IsDead);
            Program.Click("RetryButton");
            Key(KeyCode.LeftArrow, 0.2f);
            // LastMatch is still the first match, because the second, begun by the left key after
            // Retry, is not finished. That is why its start is the last progression event before
            // EndSession.
            int score = Meta.LastMatch.GetScore();
            Program.Quit();
            Assert.Equal(new[] { "Initialize", "StartSession", "Progression Start match", "Progression Complete match score=" + score, "Progression Start match", "EndSession" },
                GameAnalytics.Events);
        }
    }
}
