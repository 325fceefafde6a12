/*
 * Converts between world space and a grid defined by this object's position and the two step
 * vectors in configs, and also runs in edit mode. GridToWorld is linear, while the reverse maps
 * project onto each axis and the snapped forms round each coordinate to the nearest integer.
 */
using UnityEngine;

namespace Obbera.Grids
{
    [ExecuteInEditMode]
    public class WorldGrid : MonoBehaviour
    {
        public GridConfigs configs;

        public Vector3 Origin => transform.position;
        public Vector3 XVector => configs.X;
        public Vector3 YVector => configs.Y;
        public Vector3 XVectorNormalized => configs.X.normalized;
        public Vector3 YVectorNormalized => configs.Y.normalized;

        public Vector3 GridToWorld(Vector2 gridPos)
        {
            return Origin + XVector * gridPos.x + YVector * gridPos.y;
        }

        /// <summary>
        /// Projects the offset from Origin onto each axis and divides by its length. With X = (2,0,0)
        /// and Origin at zero, position (5,0,0) gives x = 2.5. X and Y must be non-zero.
        /// </summary>
        public Vector2 WorldToGrid(Vector3 position)
        {
            float x = Vector3.Dot(position - Origin, XVector.normalized) / XVector.magnitude;
            float y = Vector3.Dot(position - Origin, YVector.normalized) / YVector.magnitude;
            return new Vector2(x, y);
        }

        public Vector2Int WorldToGridSnapped(Vector3 position)
        {
            // Same projection as WorldToGrid, rounded per axis; when the axes are not
            // perpendicular, this projection does not exactly invert GridToWorld.
            float x = Vector3.Dot(position - Origin, XVector.normalized) / XVector.magnitude;
            float y = Vector3.Dot(position - Origin, YVector.normalized) / YVector.magnitude;
            return new Vector2Int(Mathf.RoundToInt(x), Mathf.RoundToInt(y));
        }

        public Vector3 ProjectAndSnap(Vector3 position)
        {
            // The point is rebuilt from the rounded cell, so any offset off the grid plane is
            // dropped: with X=(1,0,0), Y=(0,0,1) and origin zero, (2.4,3,0.6) becomes (2,0,1).
            var snapped = WorldToGridSnapped(position);
            return Origin + XVector * snapped.x + YVector * snapped.y;
        }
    }
}
