// Stand-in for UnityEngine's ParticleSystem (Unity engine is not available here).
// No particles are simulated; the system keeps Unity's timing: it emits for `duration` seconds
// (forever while `loop`), and its particles stay alive `lifetime` seconds after emission ends.
using System;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        /// <summary>Host-facing: seconds each particle lives (Unity's main.startLifetime).</summary>
        public float lifetime { get; set; } = 5f;
        /// <summary>Host-facing: seconds of emission per play (Unity's main.duration).</summary>
        public float duration { get; set; } = 5f;
        /// <summary>Host-facing: emission repeats until Stop (Unity's main.loop).</summary>
        public bool loop { get; set; } = true;
        /// <summary>Host-facing: plays when the object becomes enabled.</summary>
        public bool playOnAwake { get; set; } = true;

        private bool played;
        private float playStart;
        private float stopTime = float.NegativeInfinity;
        private bool stopped;
        private float shapeRadius = 1f, shapeRadiusSpread;

        public ShapeModule shape => new ShapeModule(this);

        private float EmissionEnd => stopped ? stopTime : loop ? float.PositiveInfinity : playStart + duration;

        /// <summary>True while emitting: from Play until Stop or the end of a non-looping duration.</summary>
        public bool isPlaying => played && Time.time < EmissionEnd;

        public void Play() { foreach (var ps in Family()) ps.PlaySelf(); }

        public void Stop() { foreach (var ps in Family()) ps.StopSelf(); }

        public bool IsAlive(bool withChildren)
        {
            if (!withChildren) return AliveSelf;
            foreach (var ps in Family()) if (ps.AliveSelf) return true;
            return false;
        }

        private bool AliveSelf => played && Time.time < EmissionEnd + lifetime;

        private void PlaySelf()
        {
            if (isPlaying) return;
            played = true;
            stopped = false;
            playStart = Time.time;
        }

        private void StopSelf()
        {
            if (!played || stopped) return;
            stopTime = Math.Min(Time.time, EmissionEnd);
            stopped = true;
        }

        private ParticleSystem[] Family()
        {
            var all = GetComponentsInChildren<ParticleSystem>();
            return all != null && all.Length > 0 ? all : new[] { this };
        }

        // Enabling the object starts afresh (playing if playOnAwake); disabling clears the particles.
        private void OnEnable() { played = false; stopped = false; if (playOnAwake) PlaySelf(); }
        private void OnDisable() => played = false;

        /// <summary>Shape module view; setting through a copy changes the system, as in Unity.</summary>
        public struct ShapeModule
        {
            private readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }
            public float radius { get => ps.shapeRadius; set => ps.shapeRadius = value; }
            public float radiusSpread { get => ps.shapeRadiusSpread; set => ps.shapeRadiusSpread = value; }
        }
    }
}
