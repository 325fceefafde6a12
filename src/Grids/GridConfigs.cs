/*
 * Asset holding the world-space step vectors for each of the two grid axes.
 */
using UnityEngine;

namespace Obbera.Grids
{
    [CreateAssetMenu(menuName = "Obbera/Grid")]
    public class GridConfigs : ScriptableObject
    {
        public Vector3 X;
        public Vector3 Y;
    }
}
