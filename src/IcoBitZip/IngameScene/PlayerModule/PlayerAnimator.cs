/*
 * Turns the object to face the grid mover's current direction. Each frame Update truncates the
 * mover's direction to whole numbers. Only when that differs from the last direction seen does
 * SetDirection start a 0.15 second local rotation, always as an offset from the rotation captured
 * in Awake.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{

    class PlayerAnimator : MonoBehaviour
    {

        [Serializable]
        public class Setup
        {
            public Vector2Int direction;
            public Sprite[] sprites;
            public bool flip;
            public float yRotation;
        }

        [SerializeField] private Setup[] setups;

        [SerializeField] private Grids.GridMover mover;
        [SerializeField] private Transform Robot;

        private Coroutine coroutine;
        /// <summary>
        /// Starts at a value that unit directions never take, so the first frame's direction, such
        /// as (0,0) or (1,0), always counts as a change.
        /// </summary>
        private Vector2Int direction = new Vector2Int(99, 99);
        float spriteTime = 0.1f;
        private Tween rotTween;
        private float targetYRotation;
        private Vector3 baseRot;

        private void Awake()
        {
            // Captured once so every facing is an offset from the starting rotation rather than
            // piling up on earlier turns.
            baseRot = transform.localRotation.eulerAngles;
        }

        private void Update()
        {
            // The int casts truncate toward zero, so a mover direction of (0.9, 0) becomes (0, 0).
            Vector2Int newDirection = new Vector2Int((int)mover.Direction.x, (int)mover.Direction.y);
            if (newDirection != direction)
            {
                direction = newDirection;
                SetDirection(newDirection);
            }
        }

        private void SetDirection(Vector2Int direction)
        {
            // Ties such as (1,1) take the vertical branch, and (0,0) matches no case, which leaves
            // the facing as it was.
            if (Mathf.Abs(direction.x) > Mathf.Abs(direction.y))
            {
                if (direction.x < 0)
                {
                    transform.DOLocalRotate(baseRot + Vector3.up * -90, 0.15f);
             }
                else if (direction.x > 0)
                {
                    transform.DOLocalRotate(baseRot + Vector3.up * 90, 0.15f);
                }
            }
            else
            {
                if (direction.y < 0)
                {
                    transform.DOLocalRotate(baseRot +  Vector3.up * -180, 0.15f);
                }
                else if (direction.y > 0)
                {
                    transform.DOLocalRotate(baseRot, 0.15f);
                }
            }
        }
    }

}
