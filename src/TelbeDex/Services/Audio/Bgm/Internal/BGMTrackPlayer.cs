/*
 * Pooled player for a looping AudioSource, whose volume serves as the fade level. FadeIn plays the
 * clip, restarting it only when the clip changes or the source is stopped, and fades up to full.
 * FadeOut fades down to zero and then returns the player to its pool, where OnDespawned runs the
 * callback passed to FadeIn so the owning music drops its reference. Starting any fade stops the
 * one in progress.
 */
using Obbera.TelbeDex.Pooling;
using Obbera.TelbeDex.Utils.Extensions;
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Bgm.Internal
{
	public class BGMTrackPlayer : MonoBehaviour, IPoolable<BGMTrackPlayer>
	{
		[SerializeField]
		private AudioSource source;

		[SerializeField]
		private float fullFadeDuration = 0.5f;

		private ObjectPool<BGMTrackPlayer> pool;

		private State state;

		private Coroutine activeFadeCoroutine;

		private Action despawnCallback;

		private float Volume
		{
			get => source.volume;
			set => source.volume = value;
		}

		private float Fade
		{
			get => Volume;
			set => Volume = value;
		}

		public void FadeIn(AudioClip clip, Action despawnCallback)
		{
			state = State.Active;
			this.despawnCallback = despawnCallback;
			StopAllFades();

			if (clip != source.clip || !source.isPlaying)
			{
				source.clip = clip;
				source.Play();
			}

			// The duration scales with the distance left: at volume 0.4 and a fullFadeDuration of
			// 0.5, the fade-in takes 0.6 × 0.5 = 0.3 seconds.
			var remainingFade = 1f - Fade;

			activeFadeCoroutine = this.LerpOverTime(SetFade, remainingFade * fullFadeDuration, Fade, 1f, OnFinishedFadeIn);
		}
		
		public void FadeOut()
		{
			StopAllFades();
			var remainingFade = Fade;
			activeFadeCoroutine = this.LerpOverTime(SetFade, remainingFade * fullFadeDuration, Fade, 0f, OnFinishedFadeOut);
		}

		private void StopAllFades()
		{
			if(activeFadeCoroutine != null)
			{
				StopCoroutine(activeFadeCoroutine);
			}
		}

		private void OnFinishedFadeOut()
		{
			pool.Despawn(this);
		}

		private void OnFinishedFadeIn()
		{

		}

		private void SetFade(float vol)
		{
			Fade = vol;
		}

		public void OnBuilt(ObjectPool<BGMTrackPlayer> pool)
		{
			this.pool = pool;
			// Looping is set once at build time, so every track repeats until it is faded out.
			source.loop = true;
		}

		public void OnDespawned()
		{
			// The pool also calls this right after building, before any callback has been set.
			despawnCallback?.Invoke();
			gameObject.SetActive(false);
		}

		public void OnSpawned()
		{
			gameObject.SetActive(true);
		}

		GameObject IPoolable<BGMTrackPlayer>.gameObject => gameObject;

		enum State
		{
			Active,
			Inactive
		}
	}
}
