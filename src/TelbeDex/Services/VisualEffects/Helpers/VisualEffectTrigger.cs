/*
 * On Awake, schedules each configured trigger to fire the sibling BasicVisualEffect's keyframe or
 * completion after that trigger's own delay, with every delay timed from Awake.
 */
using System;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects.Helpers {
	[RequireComponent(typeof(BasicVisualEffect))]
	public class VisualEffectTrigger : MonoBehaviour {
		private void Awake() {
			BasicVisualEffect target = GetComponent<BasicVisualEffect>();
			foreach (Trigger trigger in triggers) {
				Trigger t = trigger;
				// Example: a KeyFrame trigger at 0.5 and a Complete trigger at 1 fire the keyframe
				// half a second in, then finish the effect at one second.
				this.WaitThenDo(t.WaitTime, () => t.Run(target));
			}
		}

		private enum TriggerType {
			KeyFrame,
			Complete
		}

		[Serializable]
		private class Trigger {
			[SerializeField] private TriggerType trigger;
			[SerializeField] private float waitTime;

			public float WaitTime => waitTime;

			public void Run(BasicVisualEffect target) {
				switch (trigger) {
					case TriggerType.KeyFrame:
						target.OnKeyframe();
						break;
					case TriggerType.Complete:
						target.OnComplete();
						break;
				}
			}
		}

		[SerializeField] private Trigger[] triggers;
	}
}
