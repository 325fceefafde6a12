/*
 * Moves an object continuously across a WorldGrid: a fractional gridPos advances by Speed cells
 * per second along Direction, and the transform eases toward its world point with SmoothDamp. When
 * the rounded gridPos reaches a new cell, SnappedGridPos updates and GridPosChanged fires; turning
 * resets gridPos to that cell and fires DirectionChanged. Init must run before Update, which needs
 * the grid it stores.
 */
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.Grids
{
    public class GridMover : MonoBehaviour
    {
        public event GridPosChangeCallback GridPosChanged;
        public event DirectionChangedCallback DirectionChanged;

        [SerializeField] private GridMovementConfigs configs;

        private WorldGrid grid;
        private Vector2 gridPos;
        private Vector3 dampVelocity;
        private Vector3 targetPos;
        private bool canMove = true;

        public Vector2 Direction { get; private set; }
        public bool DirectionLocked { get; set; }
        public Vector2Int SnappedGridPos { get; private set; }
        public Vector2 GridPos => gridPos;
        public GridMovementConfigs Configs => configs;
        /// <summary>
        /// Signed distance past the snapped cell along Direction: heading (1,0) at gridPos (3.3,5)
        /// with snapped cell (3,5) gives 0.3, while at (2.6,5), already snapped to (3,5), it gives
        /// -0.4.
        /// </summary>
        public float MoveProgress => Vector2.Dot(Direction, gridPos - (Vector2)SnappedGridPos);

        public void Init(WorldGrid grid)
        {
            Direction = configs.startDirection;
            this.grid = grid;
            SnappedGridPos = grid.WorldToGridSnapped(transform.position);
            gridPos = SnappedGridPos;
        }

        private void Update()
        {
            if (canMove)
            {
                DoNormalMovement();
            }
        }

        public bool CanTurnTo(Vector2 direction)
        {
            // Only unit vectors at right angles to the heading pass, so repeating or reversing the
            // direction is refused, as is any turn while DirectionLocked.
            return direction.sqrMagnitude == 1f && Vector2.Dot(direction, Direction) == 0f && !DirectionLocked;
        }

        public void TurnTo(Vector2 direction)
        {
            // Turning pulls gridPos back to the current cell so the new heading starts on a grid
            // line; SmoothDamp then eases the object there.
            gridPos = SnappedGridPos;
            var previousDirection = Direction;
            Direction = direction;
            DirectionChanged?.Invoke(previousDirection, direction);
        }

        public void MoveTo(Vector2Int position)
        {
            gridPos = position;
            PlaceOnGrid();
        }

        public void MoveToInstant(Vector2Int position)
        {
            gridPos = position;
            transform.position = grid.GridToWorld(gridPos);
        }

        public void Stop()
        {
            canMove = false;
        }

        public void Restart()
        {
            canMove = true;
        }

        public void SnapForward()
        {
            // Progress of zero or less keeps the current cell, while positive progress completes
            // the step to the next cell, and the transform jumps there without smoothing.
            gridPos = MoveProgress <= 0f ? (Vector2)SnappedGridPos : (Vector2)SnappedGridPos + Direction;
            targetPos = grid.GridToWorld(gridPos);
            transform.position = targetPos;
        }

        private void DoNormalMovement()
        {
            gridPos += configs.Speed * Time.deltaTime * Direction;
            PlaceOnGrid();
            CheckGridAdvance();
        }

        private void PlaceOnGrid()
        {
            targetPos = grid.GridToWorld(gridPos);
            transform.position = Vector3.SmoothDamp(transform.position, targetPos, ref dampVelocity, configs.smoothTime);
        }

        private void CheckGridAdvance()
        {
            var roundedPos = VectorExtensions.RoundToInt(gridPos);
            var previousPos = SnappedGridPos;
            // The cell and the event change only when the rounded position differs, so frames
            // spent within one cell raise nothing.
            if (roundedPos != previousPos)
            {
                SnappedGridPos = roundedPos;
                GridPosChanged?.Invoke(previousPos, SnappedGridPos);
            }
        }
    }
}
