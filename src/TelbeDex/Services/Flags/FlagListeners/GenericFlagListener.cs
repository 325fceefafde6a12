/*
 * Invokes the inspector-assigned Raised or Lowered UnityEvent, so scene objects can react to a
 * flag change without code.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using UnityEngine;
using UnityEngine.Events;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	public class GenericFlagListener : FlagListenerBehaviour
	{
		[SerializeField] private UnityEvent Raised;
		[SerializeField] private UnityEvent Lowered;

		protected override void OnRaised()
		{
			this.Raised.Invoke();
		}

		protected override void OnLowered()
		{
			this.Lowered.Invoke();
		}
	}
}
