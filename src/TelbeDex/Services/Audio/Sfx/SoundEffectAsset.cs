/*
 * Base asset holding the inspector settings that all sound effects share: the gap between plays,
 * the cap on simultaneous plays, and a volume the slider limits to 0–1. It also declares how each
 * asset builds its matching runtime effect.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	public abstract class SoundEffectAsset : ScriptableObject
	{
		[SerializeField] private float minInterval = 0.1f;
		[SerializeField] private int maxPlayableAtOnce = 20;

		[SerializeField, Slider(0, 1)] private float volume = 0.5f;

		public float MinInterval => minInterval;
		public int MaxPlayableAtOnce => maxPlayableAtOnce;
		public float Volume => volume;

		public abstract ISoundEffect BuildSoundEffect(AudioService service);
	}
}
