/*
 * Pooled wrapper around an AudioSource. Play sets up and starts the source, then waits until it
 * stops. At that point the player returns itself to the pool that built it and reports completion
 * through the stored callback.
 */
using Obbera.TelbeDex.Pooling;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio
{
	[SerializeField]
	public class SoundEffectPlayer : MonoBehaviour, IPoolable<SoundEffectPlayer>
	{
		[SerializeField] private AudioSource source;

		private ObjectPool<SoundEffectPlayer> owner;
		private AudioPlayerCallback callback;

		public void Play(AudioClip audioClip, float volume, AudioPlayerCallback callback, bool looping = false)
		{
			source.clip = audioClip;
			source.volume = volume;
			source.loop = looping;
			source.Play();

			this.callback = callback;

			// A looping clip keeps isPlaying true, so the player does not finish on its own;
			// ForceStop stops the source and lets the wait complete.
			this.WaitUntilThenDo(NotPlaying, OnFinishedPlaying);
		}

		public void ForceStop() => source.Stop();

		private void OnFinishedPlaying()
		{
			// Despawns into the pool recorded by OnBuilt before the callback runs.
			owner.Despawn(this);
			callback.Invoke(this);
		}

		private bool NotPlaying() => !source.isPlaying;

		public void OnBuilt(ObjectPool<SoundEffectPlayer> pool)
		{
			this.owner = pool;
		}

		public void OnSpawned() => gameObject.SetActive(true);

		public void OnDespawned() => gameObject.SetActive(false);

		GameObject IPoolable<SoundEffectPlayer>.gameObject => this.gameObject;
	}
}
