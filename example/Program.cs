// The example host: builds scene 0, then runs the frame loop with commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Obbera.IcoBitZip;
using Obbera.IcoBitZip.Metagame;
using Obbera.TelbeDex.Services;
using Obbera.TelbeDex.Services.Popups;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    public static class Program
    {
        public const float FrameTime = 1f / 60f;

        public static int Main(string[] args)
        {
            var mode = TouchMode.None;
            int i = Array.IndexOf(args, "--touch");
            if (i >= 0 && i + 1 < args.Length)
                mode = args[i + 1] == "swipe" ? TouchMode.Swipe : args[i + 1] == "tap" ? TouchMode.Tap
                    : throw new ArgumentException("--touch takes swipe or tap");

            Application.isPlaying = true;
            Application.isMobilePlatform = mode != TouchMode.None;
            IngameSceneBuilder.Register(mode);
            SceneManager.LoadScene(0);
            Frames(2);

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (a.Length == 0 || a[0].StartsWith("#")) continue;
                try { Run(a); }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine($"? {line}: {e.Message}");
                }
            }
            Quit();
            return 0;
        }

        /// <summary>Closes the game as the player does: OnApplicationQuit, then every object is destroyed.</summary>
        public static void Quit()
        {
            EngineHost.Quit();
            foreach (var t in Object.FindObjectsOfType<Transform>()) if (t.parent == null) Object.Destroy(t.gameObject);
            EngineHost.RunFrame(0);
        }

        private static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

        public static void Run(string[] a)
        {
            switch (a[0])
            {
                case "run": Frames(Mathf.RoundToInt(F(a[1]) / FrameTime)); break;
                case "key": Input.PressKey(Enum.Parse<KeyCode>(a[1], true)); Frames(1); break;
                case "click": Click(a[1], a.Length > 2 ? int.Parse(a[2]) : 1); break;
                case "swipe": Swipe(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[3]), F(a[4])), F(a[5])); break;
                case "tap": Swipe(new Vector2(F(a[1]), F(a[2])), new Vector2(F(a[1]), F(a[2])), 0); break;
                case "show": Console.Write(Show()); break;
                default: throw new ArgumentException("commands: run S | key NAME | click NAME [N] | swipe X1 Y1 X2 Y2 S | tap X Y | show");
            }
        }

        public static void Frames(int n)
        {
            for (int f = 0; f < n; f++) EngineHost.RunFrame(FrameTime);
        }

        /// <summary>Clicks the Nth active, interactable Button named name, as the event system would:
        /// it becomes the selection, then gets the click. On touch builds the finger presses and lifts too.</summary>
        public static void Click(string name, int n = 1)
        {
            var button = Object.FindObjectsOfType<Button>()
                .Where(b => b.gameObject.name == name && b.IsActive() && b.IsInteractable()).Skip(n - 1).FirstOrDefault();
            if (button == null) throw new ArgumentException($"no active, interactable button '{name}' #{n}");
            EventSystem.current?.SetSelectedGameObject(button.gameObject);
            bool touch = IngameSceneBuilder.Mode != TouchMode.None;
            if (touch) Press(Input.mousePosition, TouchPhase.Began);
            Frames(1);
            if (touch) Press(Input.mousePosition, TouchPhase.Ended);
            button.OnPointerClick(new PointerEventData(EventSystem.current) { position = Input.mousePosition });
            Frames(1);
        }

        /// <summary>Presses at from, drags to to over the given seconds (one frame per 1/60 s), releases there.
        /// The press lands on the world, not the UI, so the selection is cleared as the event system does.</summary>
        public static void Swipe(Vector2 from, Vector2 to, float seconds)
        {
            EventSystem.current?.SetSelectedGameObject(null);
            int frames = Math.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            Press(from, TouchPhase.Began);
            Frames(1);
            for (int f = 1; f < frames; f++)
            {
                Press(Vector2.Lerp(from, to, (float)f / (frames - 1)), TouchPhase.Moved);
                Frames(1);
            }
            Press(to, TouchPhase.Ended);
            Frames(1);
        }

        private static void Press(Vector2 pos, TouchPhase phase)
        {
            Input.SetMousePosition(pos);
            if (phase == TouchPhase.Began) Input.SetMouse(0, true);
            if (phase == TouchPhase.Ended) Input.SetMouse(0, false);
            if (Application.isMobilePlatform) Input.SetTouches(new Touch { position = pos, phase = phase, tapCount = 1 });
        }

        /// <summary>The screen as text: open popups with their texts and buttons, the player, the room around it.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"-- t={Time.time:0.00}s");
            foreach (var popup in Object.FindObjectsOfType<Popup>())
            {
                var texts = popup.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeInHierarchy && t.text != "")
                    .Select(t => $"{t.gameObject.name}: \"{t.text}\"");
                var buttons = popup.GetComponentsInChildren<Button>().Where(b => b.IsActive())
                    .Select(b => $"[{b.gameObject.name}{(b.IsInteractable() ? "" : " (off)")}]");
                var group = popup.GetComponent<CanvasGroup>();
                var alpha = group != null && group.alpha < 1 ? $" alpha {group.alpha:0.00}" : "";
                sb.AppendLine($"popup {popup.GetType().Name}{alpha}: {string.Join(", ", texts.Concat(buttons))}");
            }
            var scene = ServiceManager.Instance?.GetService<IcoBitZipGameService>()?.ActiveScene;
            if (scene == null || scene.Player == null) return sb.AppendLine("(no ingame scene)").ToString();
            var mover = scene.PlayerBody.Mover;
            var match = ServiceManager.Get<IcoBitZipMetagameService>().CurrentMatch;
            var room = scene.CurrentRoom;
            sb.AppendLine($"player cell {mover.SnappedGridPos} heading {mover.Direction} pieces {scene.Player.PieceCount}" +
                (scene.Player.IsDead ? " DEAD" : "") + (match != null ? $" match score {match.GetScore()}" : " no match"));
            sb.AppendLine($"room {room.gameObject.name} at {room.Position} size {room.Size} door needs {room.Door.Requirement}" +
                (room.Door.Passed ? " (passed)" : ""));
            var cam = Camera.main;
            if (cam != null) sb.AppendLine($"camera over cell {scene.WorldGrid.WorldToGrid(cam.transform.position)} size {cam.orthographicSize:0.0}");
            // Map of the current room and the one above: # wall, o piece, * super piece, D door, @ robot.
            var cells = new Dictionary<Vector2Int, char>();
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                if (!t.name.EndsWith("(Clone)")) continue;
                char c = t.name.StartsWith("Wall") ? '#' : t.name.StartsWith("SuperPiece") ? '*' : t.name.StartsWith("Piece") ? 'o'
                    : t.name.StartsWith("Door") ? 'D' : ' ';
                if (c != ' ') cells[scene.WorldGrid.WorldToGridSnapped(t.position)] = c;
            }
            cells[mover.SnappedGridPos] = '@';
            int half = room.Size.x / 2, bottom = room.Position.y - room.Size.y / 2 + 1, top = scene.NextRoom.Position.y + scene.NextRoom.Size.y / 2;
            for (int y = Math.Min(top, mover.SnappedGridPos.y + 8); y >= Math.Max(bottom, mover.SnappedGridPos.y - 4); y--)
            {
                sb.Append($"{y,4} ");
                for (int x = room.Position.x - half + 1; x <= room.Position.x + half; x++)
                    sb.Append(cells.TryGetValue(new Vector2Int(x, y), out var c) ? c : '.');
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
