/*
 * Sound effect whose next clip is always the asset's single Clip, the same on every trigger.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	public class SimpleSoundEffect : SoundEffect<SimpleSoundEffectAsset>
	{
		public SimpleSoundEffect(SimpleSoundEffectAsset asset, AudioService service) : base(asset, service)
		{
		}

		protected override AudioClip GetNextAudioClip()
		{
			return asset.Clip;
		}
	}
}
