/*
 * Keeps one active BGMTrackPlayer: a transition fades out the current player and starts the new
 * music either on the player that music already holds or on one spawned from a pool. The pool is
 * built in Awake, so TransitionTo needs Awake to have run.
 */
using UnityEngine;
using Obbera.TelbeDex.Services.Audio.Bgm.Internal;
using Obbera.TelbeDex.Utils.Extensions;
using Obbera.TelbeDex.Pooling;

namespace Obbera.TelbeDex.Services.Audio.Bgm
{
    public class BackgroundMusicMixer : MonoBehaviour
	{
		[SerializeField]
		private BGMTrackPlayer trackPlayerPrefab;

		[SerializeField]
		private int startingPoolSize = 4;
		private ObjectPool<BGMTrackPlayer> playerPool;

		private BGMTrackPlayer activeTrackPlayer;

		private void Awake()
		{
			playerPool = new ObjectPool<BGMTrackPlayer>(trackPlayerPrefab, startingPoolSize, transform);
		}

		public void TransitionTo(BackgroundMusic music)
		{
			var target = GetPlayerFor(music);

			// If they hit the same button twice, let it ride.
			if(activeTrackPlayer == target)
			{
				return;
			}

			if(activeTrackPlayer != null)
			{
				activeTrackPlayer.FadeOut();
			}

			activeTrackPlayer = target;
			music.PlayOn(target);
		}

		/// <summary>
		/// Music keeps its Player until that player despawns at the end of a fade-out, so asking
		/// for music that is still fading out resumes it on the same player, and FadeIn starts from
		/// the current volume.
		/// </summary>
		private BGMTrackPlayer GetPlayerFor(BackgroundMusic music)
		{
			return music.Player != null ?
				music.Player :
				playerPool.Spawn();
		}
	}
}
