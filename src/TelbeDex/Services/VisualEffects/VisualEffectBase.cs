/*
 * Abstract component contract for the effects VfxService runs: listener registration for
 * completion and keyframe events, a Verify check, and Run and Complete controls.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.VisualEffects
{
    public abstract class VisualEffectBase : MonoBehaviour
    {
        public abstract void AddCompleteListener(VfxCallback callback);
        public abstract void AddKeyframeListener(VfxCallback callback);
        public abstract void Verify();
        public abstract void Run();
        public abstract void Complete();
    }
}
