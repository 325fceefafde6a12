/*
 * SfxDB entry holding a list of candidate clips; BuildSoundEffect wraps it in a RandomSoundEffect
 * tied to the given AudioService.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	[CreateAssetMenu(menuName = "Obbera/Audio/Sfx/Random")]
	public class RandomSoundEffectAsset : SoundEffectAsset
	{
		[SerializeField]
		private List<AudioClip> clipChoices;

		public List<AudioClip> ClipChoices => clipChoices;

		public override ISoundEffect BuildSoundEffect(AudioService service)
		{
			return new RandomSoundEffect(this, service);
		}
	}
}
