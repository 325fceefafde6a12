/*
 * Reparents a transform under a UI layer while keeping its world position, rotation and scale.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Services.Layering
{
    public static class LayeringExtensions
    {
        public static void MoveToLayer(this Transform me, UILayer layer)
        {
            me.transform.SetParent(layer.transform, true);
        }
    }
}
