// Stand-in for UnityEngine's AudioClip and AudioSource (Unity engine is not available here).
// The speaker is standard output: Play and Stop each print one line.
using System;
using System.Globalization;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        /// <summary>Length in seconds: samples / frequency.</summary>
        public float length => frequency > 0 ? (float)samples / frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples < 0 || channels <= 0 || frequency <= 0)
                throw new ArgumentException("AudioClip.Create: invalid length, channels or frequency");
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    /// <summary>
    /// isPlaying is true from Play until the clip's length has passed on Time.time (never ends while
    /// looping), and false after Stop or once the object is disabled.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private float vol = 1f;
        private bool playing;
        private float startTime;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get => vol; set => vol = Mathf.Clamp01(value); }

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (clip == null) { playing = false; return false; }
                if (!loop && Time.time - startTime >= clip.length) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            Console.WriteLine("[speaker] play " + ClipName + " vol " + vol.ToString("0.00", CultureInfo.InvariantCulture)
                + (loop ? " loop" : ""));
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogWarningFormat("Can not play a disabled audio source");
                playing = false;
                return;
            }
            playing = clip != null;
            startTime = Time.time;
        }

        public void Stop()
        {
            Console.WriteLine("[speaker] stop " + ClipName);
            playing = false;
        }

        private string ClipName => clip == null ? "(no clip)" : clip.name;

        // Unity stops a source whose object or component is disabled; a fresh copy is silent.
        private void OnDisable() => playing = false;
        private void OnEnable() => playing = false;
    }
}
