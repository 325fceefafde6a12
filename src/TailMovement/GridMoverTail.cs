using System.Collections.Generic;
using Obbera.Grids;
using UnityEngine;

namespace Obbera.TailMovement
{
    /// <summary>
    /// Segments follow the mover's trail: each time the mover reaches a new cell, segment i heads
    /// for the cell the mover left i + 1 steps ago, easing there like the mover does.
    /// </summary>
    public class GridMoverTail : MonoBehaviour
    {
        [SerializeField] private GridMover mover;
        [SerializeField] private WorldGrid grid;
        [SerializeField] private Transform[] segments;

        private readonly List<Vector2Int> trail = new List<Vector2Int>();
        private Vector3[] velocities;

        private void Start()
        {
            if (mover == null) mover = GetComponentInParent<GridMover>();
            if (grid == null) grid = FindObjectOfType<WorldGrid>();
            velocities = new Vector3[segments.Length];
            mover.GridPosChanged += OnGridPosChanged;
        }

        private void OnDestroy()
        {
            if (mover != null) mover.GridPosChanged -= OnGridPosChanged;
        }

        private void OnGridPosChanged(Vector2Int previous, Vector2Int current)
        {
            trail.Insert(0, previous);
            if (trail.Count > segments.Length)
            {
                trail.RemoveAt(trail.Count - 1);
            }
        }

        private void Update()
        {
            // A segment stays put until the trail is long enough to reach it.
            for (int i = 0; i < trail.Count; i++)
            {
                var target = grid.GridToWorld(trail[i]);
                segments[i].position = Vector3.SmoothDamp(segments[i].position, target, ref velocities[i], mover.Configs.smoothTime);
            }
        }
    }
}
