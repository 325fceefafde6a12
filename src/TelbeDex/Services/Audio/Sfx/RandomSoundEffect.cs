/*
 * Picks a clip from the asset's ClipChoices each time one is needed, so repeated triggers of one
 * id can sound different.
 */
using UnityEngine;
using Obbera.TelbeDex.Utils.Extensions;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	public class RandomSoundEffect : SoundEffect<RandomSoundEffectAsset>
	{
		public RandomSoundEffect(RandomSoundEffectAsset asset, AudioService service) : base(asset, service)
		{
		}

		protected override AudioClip GetNextAudioClip()
		{
			return asset.ClipChoices.RandomItem();
		}
	}
}
