using UnityEngine;

namespace Obbera.TelbeDex.Utils
{
    /// <summary>
    /// Measures seconds of Time.time. A new watch is stopped until Reset starts it.
    /// </summary>
    public class StopWatch
    {
        private float startTime;

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// Zero while stopped.
        /// </summary>
        public float Elapsed => IsPlaying ? Time.time - startTime : 0f;

        public static StopWatch CreateAndStart()
        {
            var stopWatch = new StopWatch();
            stopWatch.Reset();
            return stopWatch;
        }

        /// <summary>
        /// Restarts the count from now.
        /// </summary>
        public void Reset()
        {
            startTime = Time.time;
            IsPlaying = true;
        }

        /// <summary>
        /// Elapsed over duration, held between 0 and 1.
        /// </summary>
        public float LerpValFor(float duration)
        {
            return Mathf.Clamp(Elapsed / duration, 0f, 1f);
        }
    }
}
