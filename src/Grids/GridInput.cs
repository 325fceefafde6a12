/*
 * Reads a direction each frame, from the keyboard axes on desktop or in the editor and from the
 * IGridDirectionProvider otherwise, and turns the GridMover toward it. The input is cut down to
 * the axis perpendicular to the current heading and then to a unit direction, so only quarter
 * turns reach CanTurnTo. Start passes the Disabled and Enabled callbacks and disablerFlags to a
 * FlagListener, which toggles canMove; it is disposed on destroy.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.Grids
{
    [RequireComponent(typeof(IGridDirectionProvider))]
    public class GridInput : MonoBehaviour
    {
        private GridMover mover;
        private Vector2 input;
        [SerializeField] private bool forceUseTouch;
        [SerializeField] private string[] disablerFlags;
        private IGridDirectionProvider directionProvider;
        private FlagListener flagListener;
        private bool canMove = true;

        public float Hor => Input.GetAxisRaw("Horizontal");
        public float Vert => Input.GetAxisRaw("Vertical");

        private void Awake()
        {
            // GridMover is fetched without RequireComponent, so it must sit on the same object or
            // ProcessMovement fails.
            mover = GetComponent<GridMover>();
            directionProvider = GetComponent<IGridDirectionProvider>();
        }

        private void OnDestroy()
        {
            flagListener?.Dispose();
        }

        private void Start()
        {
            flagListener = new FlagListener(Disabled, Enabled, disablerFlags, null, true, true);
        }

        private void Enabled()
        {
            canMove = true;
        }

        private void Disabled()
        {
            canMove = false;
        }

        private void Update()
        {
            if (canMove)
            {
                ProcessMovement();
            }
        }

        private void ProcessMovement()
        {
            UpdateInput();
            FixInput();
            if (mover.CanTurnTo(input))
            {
                mover.TurnTo(input);
            }
        }

        private void FixInput()
        {
            // Moving vertically drops vertical input and moving horizontally drops horizontal
            // input; heading up with input (1,1) leaves (1,0).
            if (Vector2.Dot(mover.Direction, Vector2.up) != 0f)
            {
                input.y = 0f;
            }
            else if (Vector2.Dot(mover.Direction, Vector2.right) != 0f)
            {
                input.x = 0f;
            }

            var direction = VectorExtensions.GetDirection(input);
            // Without a direction, input becomes zero, and CanTurnTo rejects it because its
            // squared length is not 1.
            if (!direction.HasValue)
            {
                input = Vector2.zero;
            }
            else
            {
                input = (Vector2)VectorExtensions.UnitVector(direction.Value);
            }
        }

        private void UpdateInput()
        {
            // Keyboard axes are used except on a mobile device outside the editor, or whenever
            // forceUseTouch is set.
            if ((!Application.isMobilePlatform || Application.isEditor) && !forceUseTouch)
            {
                input = new Vector2(Hor, Vert);
            }
            else
            {
                input = directionProvider.Direction;
            }
        }
    }
}
