// Stand-in for the GameAnalytics SDK (namespace GameAnalyticsSDK; the SDK is not available here).
// No network: each call is recorded in GameAnalytics.Events and printed as "[GameAnalytics] ...".
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Undefined = 0, Start = 1, Complete = 2, Fail = 3 }

    /// <summary>The SDK's scene object; its API is static.</summary>
    public class GameAnalytics : MonoBehaviour
    {
        /// <summary>Host-facing: every accepted call, in order, e.g. "Progression Complete match score=12".</summary>
        public static readonly List<string> Events = new List<string>();
        public static bool Initialized { get; private set; }
        public static bool SessionActive { get; private set; }

        /// <summary>Host-facing (tests): forgets the record and the initialized/session state.</summary>
        public static void ClearRecord() { Events.Clear(); Initialized = false; SessionActive = false; }

        public static void Initialize()
        {
            if (Initialized) { Warn("Initialize: already initialized"); return; }
            Initialized = true;
            Record("Initialize");
        }

        public static void StartSession()
        {
            if (!Check("StartSession")) return;
            SessionActive = true;
            Record("StartSession");
        }

        public static void EndSession()
        {
            if (!Check("EndSession")) return;
            SessionActive = false;
            Record("EndSession");
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01) => Progression(status, null, progression01);
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, int score) => Progression(status, score, progression01);
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02) => Progression(status, null, progression01, progression02);
        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, int score) => Progression(status, score, progression01, progression02);

        private static void Progression(GAProgressionStatus status, int? score, params string[] parts)
        {
            var what = "Progression " + status + " " + string.Join(":", parts);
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
