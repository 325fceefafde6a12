// Stand-in for UnityEngine's Time, Application, Debug and SceneManager (Unity engine is not available here).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>Frame clock, advanced by EngineHost.RunFrame.</summary>
    public static class Time
    {
        internal static double exactTime;
        /// <summary>Scaled seconds since the start (sum of deltaTime).</summary>
        public static float time => (float)exactTime;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            exactTime += deltaTime;
        }
        internal static void Reset()
        {
            exactTime = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    /// <summary>Platform facts, set by the host. Paths default to folders under the temp directory
    /// and are created when read.</summary>
    public static class Application
    {
        static string persistent = Path.Combine(Path.GetTempPath(), "IcoBitZip", "PersistentData");
        static string streaming = Path.Combine(Path.GetTempPath(), "IcoBitZip", "StreamingAssets");
        public static bool isPlaying { get; set; } = true;
        public static bool isEditor { get; set; }
        public static bool isMobilePlatform { get; set; }
        public static string persistentDataPath { get { Directory.CreateDirectory(persistent); return persistent; } set => persistent = value; }
        public static string streamingAssetsPath { get { Directory.CreateDirectory(streaming); return streaming; } set => streaming = value; }
    }

    /// <summary>Console logging to standard output; warnings and errors are prefixed.</summary>
    public static class Debug
    {
        static string Text(object message) => message == null ? "Null" : message.ToString();
        public static void Log(object message) => Console.WriteLine(Text(message));
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + Text(message));
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.WriteLine("Error: " + Text(message));
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Unloads every root object not kept by DontDestroyOnLoad (OnDisable/OnDestroy run)
        /// and runs the builder registered with EngineHost.RegisterScene; inside a frame this happens
        /// at the frame's end.</summary>
        public static void LoadScene(int sceneBuildIndex) => EngineHost.LoadScene(sceneBuildIndex);
    }
}
