/*
 * Single-use effect whose run invokes events wired in the inspector; its public hooks fire the
 * keyframe and destroy the effect on completion.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Obbera.TelbeDex.Services.VisualEffects {
	public class BasicVisualEffect : NonPoolableVisualEffect {
		[SerializeField] private UnityEvent RunTriggers;
		[SerializeField] private UnityEvent KeyframeTriggers;

		protected override void OnRun() {
			RunTriggers.Invoke();
		}

		public void OnKeyframe() {
			FireKeyframe();
			// Listeners hear the keyframe once, but KeyframeTriggers fire on every call.
			KeyframeTriggers.Invoke();
		}

		public void OnComplete() {
			Complete();
		}

		public override void Verify() {
		}
	}
}
