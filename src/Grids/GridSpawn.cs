/*
 * Holds inspector data for a prefab, a grid cell, a half-size and a mode whose only value is
 * Border.
 */
using UnityEngine;

namespace Obbera.Grids
{
    public class GridSpawn : MonoBehaviour
    {
        public Mode mode;
        public GameObject prefab;
        public Vector2Int pos;
        public Vector2Int halfSize;
        private WorldGrid grid;

        public enum Mode
        {
            Border = 0,
        }
    }
}
