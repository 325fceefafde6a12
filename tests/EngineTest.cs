using System;
using System.IO;
using System.Reflection;
using Example;
using Obbera.IcoBitZip;
using Obbera.IcoBitZip.IngameScene;
using Obbera.IcoBitZip.Metagame;
using Obbera.TelbeDex.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Example.IngameSceneBuilder;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Base for tests that run on the engine stand-in: a clean engine, play mode, exceptions
    /// surfacing, and a fresh folder for saves and streaming assets.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "icobitzip-tests", Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineHost.Reset();
            EngineHost.RethrowExceptions = true;
            Application.isPlaying = true;
            Application.isEditor = false;
            Application.isMobilePlatform = false;
            Application.persistentDataPath = Path.Combine(Folder, "persistent");
            Application.streamingAssetsPath = Path.Combine(Folder, "streaming");
        }

        /// <summary>Runs frames of 1/60 s for the given time.</summary>
        protected static void Run(float seconds)
        {
            for (int i = 0; i < Mathf.RoundToInt(seconds * 60); i++)
                EngineHost.RunFrame(1 / 60f);
        }

        /// <summary>Presses a key for one frame, then runs the given seconds.</summary>
        protected static void Key(KeyCode key, float then = 0)
        {
            Input.PressKey(key);
            Program.Frames(1 + Mathf.RoundToInt(then * 60));
        }

        /// <summary>Runs frames until done, failing after the given seconds.</summary>
        protected static void Until(Func<bool> done, float seconds = 5)
        {
            for (int f = 0; !done(); f++)
            {
                Assert.True(f < seconds * 60, "timed out");
                Program.Frames(1);
            }
        }

        /// <summary>Builds and starts the example's game scene; tweak runs before Start, as an edited scene would be.</summary>
        protected static IcoBitZipIngameScene StartScene(TouchMode mode = TouchMode.None, Action<IcoBitZipIngameScene> tweak = null)
        {
            Application.isMobilePlatform = mode != TouchMode.None;
            Register(mode);
            SceneManager.LoadScene(0);
            tweak?.Invoke(UnityEngine.Object.FindObjectOfType<IcoBitZipIngameScene>());
            Program.Frames(2);
            return Scene;
        }

        protected static IcoBitZipIngameScene Scene => ServiceManager.Get<IcoBitZipGameService>().ActiveScene;
        protected static IcoBitZipMetagameService Meta => ServiceManager.Get<IcoBitZipMetagameService>();

        /// <summary>A ServiceManager over a preset of these service prefabs, initialized as the scene starter does.</summary>
        protected static ServiceManager Services(params Service[] prefabs)
        {
            var m = Set(new GameObject("ServiceManager").AddComponent<ServiceManager>(), "preset", SO<ServiceManagerPreset>("Preset", "services", prefabs));
            m.Initialize();
            return m;
        }

        /// <summary>A service prefab with its inspector fields set.</summary>
        protected static T Svc<T>(params object[] fields) where T : Service => Set(Asset(typeof(T).Name).AddComponent<T>(), fields);

        protected static void Near(Vector3 want, Vector3 got, float tol = 1e-3f) =>
            Assert.True((want - got).magnitude < tol, $"expected {want}, got {got}");

        /// <summary>A private [SerializeField] field's value, as the inspector sees it.</summary>
        protected static object Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        public virtual void Dispose()
        {
            EngineHost.Reset();
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }
}
