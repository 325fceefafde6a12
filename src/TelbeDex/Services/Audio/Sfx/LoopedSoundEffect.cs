/*
 * Looping sound effect that plays its asset's single clip at the asset's volume and remembers
 * every player it starts. When the asset's StopEvent fires, it force-stops them all. It subscribes
 * in its constructor, once for each built effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	public class LoopedSoundEffect : SoundEffect<LoopedSoundEffectAsset>, Services.Events.IEventTrigger
	{
		private List<SoundEffectPlayer> activePlayers = new List<SoundEffectPlayer>();

		public LoopedSoundEffect(LoopedSoundEffectAsset asset, AudioService service) : base(asset, service)
		{
			service.SubscribeToEvent(asset.StopEvent, this);
		}

		private void OnEventFired()
		{
			var clone = activePlayers.ToArray();
			activePlayers.Clear();

			foreach (var p in clone)
			{
				p.ForceStop();
			}
		}

		protected override AudioClip GetNextAudioClip()
		{
			return asset.Clip;
		}

		protected override void MakePlayerPlay(SoundEffectPlayer player)
		{
			player.Play(GetNextAudioClip(), asset.Volume, OnFinishedPlayingOn, true);
			activePlayers.Add(player);
		}

		void Events.IEventTrigger.OnTriggered()
		{
			OnEventFired();
		}
	}
}
