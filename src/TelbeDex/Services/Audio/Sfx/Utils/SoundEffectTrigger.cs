/*
 * Component that asks the AudioService to play a sound effect by id. It can fire at Start,
 * optionally after a delay, and can repeat on a fixed interval through a coroutine.
 */
using Obbera.TelbeDex.Utils.Extensions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Sfx.Utils
{
	public class SoundEffectTrigger : MonoBehaviour
	{
		[SerializeField] string sfxID;

		[SerializeField] private bool fireOnStart;
		[SerializeField] private float delay;

		[SerializeField, Header("Repeat")] private bool repeat;
		[SerializeField] private bool repeatForever;
		[SerializeField] private int maxRepeats = 4;
		[SerializeField] private float repeatEvery;

		private AudioService audioService;

		private void Start()
		{
			this.audioService = ServiceManager.Get<AudioService>();

			if (fireOnStart)
			{
				// A delay of exactly zero plays within Start itself; any other value defers the
				// play through WaitThenDo.
				if (delay == 0f)
				{
					DoStartTrigger();
				}
				else
				{
					this.WaitThenDo(delay, DoStartTrigger);
				}
			}
		}

		private void DoStartTrigger()
		{
			if (!repeat)
			{
				PlayMySoundEffect();
			}
			else
			{
				StartCoroutine(PlayRepeatedly());
			}
		}

		IEnumerator PlayRepeatedly()
		{
			var repeats = 0;
			// With repeatForever off and maxRepeats set to 4, this plays four times and waits
			// repeatEvery seconds after each play. A maxRepeats of 0 or less plays nothing.
			while (repeatForever || repeats < maxRepeats)
			{
				repeats++;
				PlayMySoundEffect();
				yield return new WaitForSeconds(repeatEvery);
			}
		}

		public void PlayMySoundEffect() => PlaySoundEffect(sfxID);

		/// <summary>
		/// Uses the service cached in Start, so Start must have run first.
		/// </summary>
		public void PlaySoundEffect(string id)
		{
			audioService.SoundEffectTriggered(id);
		}
	}
}
