/*
 * Pooled effect whose run, activate and deactivate steps invoke UnityEvents wired in the
 * inspector. OnKeyframe and OnComplete are public hooks: the first reports the keyframe at most
 * once per use, and the second returns the effect to its pool.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Obbera.TelbeDex.Services.VisualEffects {
    public class BasicPoolableVisualEffect : PoolableVisualEffect {
        [SerializeField] private UnityEvent RunTriggers;
        [SerializeField] private UnityEvent ActivateTriggers;
        [SerializeField] private UnityEvent DeactivateTriggers;

        protected override void OnActivate() {
            ActivateTriggers.Invoke();
        }

        protected override void OnDeactivate() {
            DeactivateTriggers.Invoke();
        }

        protected override void OnRun() {
            RunTriggers.Invoke();
        }

        public void OnKeyframe() {
            FireKeyframe();
        }

        public void OnComplete() {
            Complete();
        }

        public override void Verify() {
        }
    }
}
