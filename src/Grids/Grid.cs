/*
 * Maps grid coordinates to world space as origin plus x times configs.X plus y times configs.Y, so
 * (2,1) with X=(1,0,0) and Y=(0,0,1) gives origin+(2,0,1).
 */
using UnityEngine;

namespace Obbera.Grids
{
    public class Grid : MonoBehaviour
    {
        public GridConfigs configs;

        public Vector3 Origin => transform.position;
        public Vector3 XVector => configs.X;
        public Vector3 YVector => configs.Y;

        public Vector3 GetPosition(Vector2 gridPos)
        {
            return Origin + XVector * gridPos.x + YVector * gridPos.y;
        }
    }
}
