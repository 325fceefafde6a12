/*
 * Asset for an ordered list of clips played one after another. loopMode chooses what happens past
 * the last clip, and resetEvent names the event that restarts the sequence in the
 * SucessiveSoundEffect it builds.
 */
using System.Collections.Generic;
using Obbera.TelbeDex.Utils;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	[CreateAssetMenu(menuName = "Obbera/Audio/Sfx/Sucessive")]
	public class SucessiveSoundEffectAsset : SoundEffectAsset
	{
		/// <summary>
		/// Cap stays on the last clip, Loop wraps back to the first, and Yoyo reverses direction at
		/// each end.
		/// </summary>
		public enum LoopMode { Cap, Loop, Yoyo, }


		[SerializeField] List<AudioClip> clipList;
		[SerializeField] string resetEvent;

		[SerializeField] private LoopMode loopMode;

		public List<AudioClip> ClipList => clipList;
		public string ResetEvent => resetEvent;
		public LoopMode Loop => loopMode;

		public override ISoundEffect BuildSoundEffect(AudioService service)
		{
			return new SucessiveSoundEffect(this, service);
		}
	}
}
