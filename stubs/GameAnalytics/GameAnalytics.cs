// Stand-in for the GameAnalytics SDK (namespace GameAnalyticsSDK; the SDK is not available here).
// No network: each call is recorded in GameAnalytics.Events and printed as "[GameAnalytics] ...".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2 }

    /// <summary>The SDK's scene object; its API is static.</summary>
    public class GameAnalytics : MonoBehaviour
    {
        /// <summary>Host-facing: every accepted call, in order, e.g. "Progression Complete match score=12".</summary>
        public static readonly List<string> Events = new List<string>();
        public static bool Initialized { get; private set; }

        /// <summary>Host-facing (tests): forgets the record and the initialized state.</summary>
        public static void ClearRecord() { Events.Clear(); Initialized = false; }

        public static void Initialize()
        {
            if (Initialized) { Warn("Initialize: already initialized"); return; }
            Initialized = true;
            Record("Initialize");
        }

        public static void StartSession()
        {
            if (!Check("StartSession")) return;
            Record("StartSession");
        }

        public static void EndSession()
        {
            if (!Check("EndSession")) return;
            Record("EndSession");
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) => Progression(status, null, progression01);
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) => Progression(status, score, progression01);

        private static void Progression(GAProgressionStatus status, int? score, string progression01)
        {
            var what = "Progression " + status + " " + progression01;
            if (!Check(what)) return;
            if (status == GAProgressionStatus.Undefined) { Warn(what + ": status is Undefined"); return; }
            Record(score.HasValue ? what + " score=" + score.Value : what);
        }

        private static bool Check(string what)
        {
            if (Initialized) return true;
            Warn(what + ": not initialized, ignored");
            return false;
        }

        private static void Record(string line)
        {
            Events.Add(line);
            Console.WriteLine("[GameAnalytics] " + line);
        }

        private static void Warn(string line) => Console.WriteLine("[GameAnalytics] warning: " + line);
    }
}
