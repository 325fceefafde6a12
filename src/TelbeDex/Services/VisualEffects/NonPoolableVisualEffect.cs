/*
 * Single-use effect whose completion destroys its GameObject; keyframe and completion listeners
 * are notified from OnDestroy.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects {
	public abstract class NonPoolableVisualEffect : VisualEffectBase {
		protected bool FiredKeyFrame { get; private set; }

		private VfxCallback KeyFrameCallback;
		private VfxCallback CompletionCallback;

		public sealed override void AddCompleteListener(VfxCallback callback) {
			CompletionCallback += callback;
		}

        public sealed override void AddKeyframeListener(VfxCallback callback) {
			KeyFrameCallback += callback;
		}

        public sealed override void Run() {
			OnRun();
		}

		private void OnDestroy() {
			FireKeyframe();
			// The keyframe fires before completion, so listeners that never heard the keyframe
			// still get it at destruction.
			FireComplete();
		}

        public sealed override void Complete() {
			Destroy(gameObject);
		}

        private void FireComplete() {
			if (CompletionCallback != null) {
				CompletionCallback();
			}
		}

		protected void FireKeyframe() {
			if (FiredKeyFrame) {
				return;
			}

			if (KeyFrameCallback != null) {
				KeyFrameCallback();
				// The flag is set only when a listener existed, so a keyframe reached before
				// anyone subscribed can still reach a later listener.
				FiredKeyFrame = true;
			}
		}

		protected abstract void OnRun();
	}
}
