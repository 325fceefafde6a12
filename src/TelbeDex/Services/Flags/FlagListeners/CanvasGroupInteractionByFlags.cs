/*
 * Sets the required CanvasGroup's interactable state when raised and when lowered; mode decides
 * which of the two states allows interaction.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	[RequireComponent(typeof(CanvasGroup))]
	public class CanvasGroupInteractionByFlags : FlagListenerBehaviour
	{
		public enum Mode
		{
			InteractableWhileRaised,
			InteractableWhileLowered,
		}

		private CanvasGroup cg;
		/// <summary>
		/// With the default InteractableWhileLowered, raising makes the group non-interactable and
		/// lowering restores it. InteractableWhileRaised swaps the two.
		/// </summary>
		[SerializeField] Mode mode = Mode.InteractableWhileLowered;

		private void Awake()
		{
			cg = this.GetComponent<CanvasGroup>();
		}

		protected override void OnRaised()
		{
			switch (mode)
			{
				case Mode.InteractableWhileRaised:
					cg.interactable = true;
					break;
				case Mode.InteractableWhileLowered:
					cg.interactable = false;
					break;
				default:
					throw new NotImplementedException();
			}
		}

		protected override void OnLowered()
		{
			switch (mode)
			{
				case Mode.InteractableWhileRaised:
					cg.interactable = false;
					break;
				case Mode.InteractableWhileLowered:
					cg.interactable = true;
					break;
				default:
					throw new NotImplementedException();
			}
		}
	}
}
