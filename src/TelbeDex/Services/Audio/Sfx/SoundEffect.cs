/*
 * Shared base for runtime sound effects built from a SoundEffectAsset. It counts the plays still
 * in flight and times the last play, so CanPlay can enforce the asset's MaxPlayableAtOnce and
 * MinInterval. Subclasses choose each clip through GetNextAudioClip.
 */
using Obbera.TelbeDex.Utils;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	public abstract class SoundEffect<TAsset> : ISoundEffect
		where TAsset : SoundEffectAsset
	{
		protected readonly TAsset asset;
		private StopWatch lastPlayedStopwatch;

		private int amountPlaying;

		protected abstract AudioClip GetNextAudioClip();

		public SoundEffect(TAsset asset, AudioService service)
		{
			this.asset = asset;
			this.lastPlayedStopwatch = new StopWatch();
		}

		public bool CanPlay => amountPlaying < asset.MaxPlayableAtOnce
			&& (!lastPlayedStopwatch.IsPlaying || lastPlayedStopwatch.Elapsed > asset.MinInterval);

		/// <summary>
		/// PlayOn does not check CanPlay itself. It restarts the timer and counts the play, and the
		/// count drops again when the player reports back through OnFinishedPlayingOn.
		/// </summary>
		public void PlayOn(SoundEffectPlayer player)
		{
			lastPlayedStopwatch.Reset();
			amountPlaying++;
			MakePlayerPlay(player);
		}

		protected virtual void MakePlayerPlay(SoundEffectPlayer player)
		{
			player.Play(GetNextAudioClip(), asset.Volume, OnFinishedPlayingOn, false);
		}

		public void OnFinishedPlayingOn(SoundEffectPlayer player)
		{
			amountPlaying--;
		}
	}
}
