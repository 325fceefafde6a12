/*
 * SfxDB entry for a looping clip; StopEvent is the event id whose firing stops every player of
 * this effect.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	[CreateAssetMenu(menuName = "Obbera/Audio/Sfx/Looped")]
	public class LoopedSoundEffectAsset : SoundEffectAsset
	{
		[SerializeField]
		private AudioClip clip;

		public AudioClip Clip => clip;

		public string StopEvent;

		public override ISoundEffect BuildSoundEffect(AudioService service)
		{
			return new LoopedSoundEffect(this, service);
		}
	}
}
