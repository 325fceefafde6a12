/*
 * Plays a single clip from its asset. Player is set when play starts and is cleared when that
 * player despawns.
 */
using UnityEngine;
using Obbera.TelbeDex.Services.Audio.Bgm.Internal;

namespace Obbera.TelbeDex.Services.Audio.Bgm
{
	public class SimpleBgm : BackgroundMusic
	{
		private SimpleBgmAsset asset;

		public SimpleBgm(SimpleBgmAsset asset)
		{
			this.asset = asset;
		}

		public override void PlayOn(BGMTrackPlayer player)
		{
			Player = player;
			player.FadeIn(asset.Clip, OnPlayerDespawned);
		}

		private void OnPlayerDespawned()
		{
			Player = null;
		}
	}
}
