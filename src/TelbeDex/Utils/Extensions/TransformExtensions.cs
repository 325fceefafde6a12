using UnityEngine;

namespace Obbera.TelbeDex.Utils.Extensions {
    public static class TransformExtensions {
        /// <summary>
        /// Sets the local scale of the target transform so that its scale in world space matches the given global scale
        /// </summary>
        public static void SetGlobalScale(this Transform transform, Vector3 globalScale) {
            // Resetting to one first makes lossyScale equal the parent's world scale, so the
            // division yields the needed local scale. Parent scale 2 with target 4 gives local 2.
            // A zero parent axis divides by zero.
            transform.localScale = Vector3.one;
            transform.localScale = new Vector3(globalScale.x / transform.lossyScale.x,
                                               globalScale.y / transform.lossyScale.y,
                                               globalScale.z / transform.lossyScale.z);
        }

    }
}
