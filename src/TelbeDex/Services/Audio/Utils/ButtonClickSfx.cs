/*
 * Plays a sound effect, "button-click" by default, each time the required Button on this object is
 * clicked. The listener is added to onClick in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.TelbeDex.Services.Audio.Utils
{
	[RequireComponent(typeof(Button))]
	public class ButtonClickSfx : MonoBehaviour
	{
		AudioService audioService;
		[SerializeField] string soundId = "button-click";

		private void Start()
		{
			this.audioService = ServiceManager.Get<AudioService>();
			this.GetComponent<Button>().onClick.AddListener(PlaySound);
		}

		private void PlaySound()
		{
			audioService.SoundEffectTriggered(this.soundId);
		}
	}
}
