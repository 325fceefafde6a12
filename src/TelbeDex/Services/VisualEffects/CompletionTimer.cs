/*
 * Completes the sibling visual effect a fixed number of seconds after Run; Start calls Run
 * automatically when autoRun is set.
 */
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects {
	[RequireComponent(typeof(VisualEffectBase))]
	public class CompletionTimer : MonoBehaviour {
		[SerializeField] private float time;
		[SerializeField] private bool autoRun;

		private VisualEffectBase fx;

		private void Awake() {
			fx = GetComponent<VisualEffectBase>();
		}

		private void Start() {
			if (autoRun) {
				Run();
			}
		}

		public void Run() {
			this.WaitThenDo(time, fx.Complete);
		}
	}
}
