/*
 * Asks the AudioService for a background track by id. Start caches the service and, when
 * fireOnStart is set, requests the serialized musicID.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Audio.Bgm
{
	public class BgmSetter : MonoBehaviour
	{
		[SerializeField] string musicID;
		private AudioService audioService;

		[SerializeField] bool fireOnStart = true;

		private void Start()
		{
			this.audioService = ServiceManager.Get<AudioService>();
			if (fireOnStart)
			{
				RequestMyMusic();
			}
		}

		public void RequestMyMusic()
			=> RequestMusic(musicID);

		/// <summary>
		/// Uses the service cached in Start, so Start must have run before this is called.
		/// </summary>
		public void RequestMusic(string id)
			=> this.audioService.BackgroundMusicRequested(id);
	}
}
