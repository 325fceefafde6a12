/*
 * Asset holding a mover's speed in grid cells per second, its SmoothDamp time and the direction it
 * faces after Init.
 */
using UnityEngine;

namespace Obbera.Grids
{
    [CreateAssetMenu(menuName = "Obbera/GridMovementConfigs")]
    public class GridMovementConfigs : ScriptableObject
    {
        public float Speed = 5f;
        public float smoothTime = 0.5f;
        public Vector2 startDirection = Vector2.up;
    }
}
