/*
 * In edit mode only, finds the scene's WorldGrid on load and then every frame snaps the object to
 * the nearest grid point, recording that point's integer coordinates in GridPos.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Obbera.Grids
{
    [SelectionBase]
    [ExecuteInEditMode]
    public class EditorGridPlace : MonoBehaviour
    {
        private WorldGrid grid;

        [ShowNativeProperty]
        public Vector2 GridPos { get; private set; }

        private void Awake()
        {
            if (!Application.isPlaying)
            {
                RunEditorModeSetup();
            }
        }

        private void LateUpdate()
        {
            if (!Application.isPlaying)
            {
                Snap();
            }
        }

        private void Snap()
        {
            // GridPos comes from the position before snapping, but both steps round the same way,
            // so it matches the snapped point.
            GridPos = grid.WorldToGridSnapped(transform.position);
            transform.position = grid.ProjectAndSnap(transform.position);
        }

        private void RunEditorModeSetup()
        {
            grid = FindObjectOfType<WorldGrid>();
        }
    }
}
