/*
 * Asset for a sound effect that plays a single clip; BuildSoundEffect wraps this asset and the
 * service in a SimpleSoundEffect, which reads Clip.
 */
using Obbera.TelbeDex.Utils;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	[CreateAssetMenu(menuName = "Obbera/Audio/Sfx/Simple")]
	public class SimpleSoundEffectAsset : SoundEffectAsset
	{
		[SerializeField] private AudioClip clip;

		public AudioClip Clip => clip;

		public override ISoundEffect BuildSoundEffect(AudioService service)
		{
			return new SimpleSoundEffect(this, service);
		}
	}
}
