/*
 * Turns off the required Button's interaction while raised and turns it back on when lowered. The
 * Button is cached in Awake.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using UnityEngine;
using UnityEngine.UI;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	[RequireComponent(typeof(Button))]
	public class ButtonFlagListener : FlagListenerBehaviour
	{
		private Button btn;

		private void Awake()
		{
			btn = this.GetComponent<Button>();
		}

		protected override void OnRaised()
		{
			btn.interactable = false;
		}

		protected override void OnLowered()
		{
			btn.interactable = true;
		}
	}
}
