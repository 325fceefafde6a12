/*
 * Pooled effect whose Complete hands it back to its owning pool. Despawning notifies listeners,
 * deactivates the object, clears listeners and the keyframe guard, and calls OnDeactivate;
 * spawning reactivates the object. OnBuilt must record the pool before Complete can be called.
 */
using Obbera.TelbeDex.Pooling;
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects {
	public abstract class PoolableVisualEffect : VisualEffectBase, IPoolable<PoolableVisualEffect> {
		[SerializeField] private int startingPoolSize = 2;

		public int StartingPoolSize => startingPoolSize;

		private ObjectPool<PoolableVisualEffect> owner;

		private VfxCallback CompleteCallbacks;
		private VfxCallback KeyFrameCallbacks;

		private bool firedKeyFrame;

		protected virtual void OnBuilt() {
		}

		public void OnDestroy() {
			// Instances are meant to live as long as their pool, so destruction outside
			// application quit is logged as an error.
			if (!ServiceManager.AppQuitting) {
				Debug.LogErrorFormat("Shouldn't destroy a poolable visualEffect {0}, child of {1}", gameObject,
					transform.parent != null ? transform.parent.gameObject : null);
			}
		}

        public sealed override void Complete() {
			owner.Despawn(this);
		}

		private void FireComplete() {
			if (CompleteCallbacks != null) {
				CompleteCallbacks();
			}
		}

		protected void FireKeyframe() {
			if (firedKeyFrame) {
				return;
			}

			if (KeyFrameCallbacks != null) {
				KeyFrameCallbacks();
				firedKeyFrame = true;
			}
		}

        public void OnBuilt(ObjectPool<PoolableVisualEffect> pool) {
			owner = pool;
			OnBuilt();
		}

        public void OnDespawned() {
			// Completion fires before the keyframe here, the reverse of the order in the
			// non-pooled effect.
			FireComplete();
			FireKeyframe();
			gameObject.SetActive(false);
			// Clearing after firing drops this use's listeners and resets the guard, so the next
			// spawn starts with no listeners.
			ClearCallbacks();
			OnDeactivate();
		}

		private void ClearCallbacks() {
			firedKeyFrame = false;
			CompleteCallbacks = null;
			KeyFrameCallbacks = null;
		}

        public void OnSpawned() {
			gameObject.SetActive(true);
			OnActivate();
		}

		protected abstract void OnActivate();
		protected abstract void OnDeactivate();
		protected abstract void OnRun();

		public override sealed void Run() {
			OnRun();
		}

		public override void Verify() {
		}

        public sealed override void AddCompleteListener(VfxCallback callback) {
            CompleteCallbacks += callback;
        }

        public sealed override void AddKeyframeListener(VfxCallback callback) {
            KeyFrameCallbacks += callback;
        }

        /// <summary>
        /// Explicit implementation that exposes Component.gameObject through the pool interface.
        /// </summary>
        GameObject IPoolable<PoolableVisualEffect>.gameObject => gameObject;
    }
}
