using System;
using System.IO;
using UnityEngine;
using Xunit;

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

        public virtual void Dispose()
        {
            EngineHost.Reset();
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        }
    }
}
