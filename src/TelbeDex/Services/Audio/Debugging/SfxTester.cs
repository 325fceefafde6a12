/*
 * Debug helper that plays the configured sound effect id whenever its key is pressed, fetching
 * AudioService from ServiceManager on the first Update.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Debugging
{
	public class SfxTester : MonoBehaviour
	{
		private AudioService audioService;
		private bool initialized;

		[SerializeField]
		KeyCode key;

		[SerializeField]
		string sfxID;

		private void Update()
		{
			if (!initialized)
				Init();

			if (Input.GetKeyDown(key))
			{
				audioService.SoundEffectTriggered(sfxID);
			}
		}

		void Init()
		{
			audioService = ServiceManager.Get<AudioService>();
			initialized = true;
		}
	}
}
