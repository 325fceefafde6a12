/*
 * Turns a click or tap on the world into a grid direction for one frame. A press made while no UI
 * object is selected is raycast against mask. The hit point's offset from this object is then
 * projected onto xVec and yVec.
 */
using Obbera.Grids;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{
    public class PlayerTapInput : MonoBehaviour, IGridDirectionProvider
    {

        [SerializeField]
        private LayerMask mask;

        [SerializeField]
        private Vector3 xVec;

        [SerializeField]
        private Vector3 yVec;

        private Vector2 direction;

        public Vector2 Direction => direction;

        private void Update()
        {
            // Reset every frame, so Direction is non-zero only on the frame of the press.
            direction = Vector2.zero;

            if (Input.GetMouseButtonDown(0))
            {
                if (TouchHitUi() == false)
                {
                    RaycastHit hit;
                    Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, mask.value);

                    if (hit.collider != null)
                    {
                        Vector3 delta = hit.point - transform.position;
                        direction = CalculateVector(delta);
                    }
                }
            }
        }

        private bool TouchHitUi()
        {
            // Counts as a UI touch only when the EventSystem currently has a selected object.
            return EventSystem.current.currentSelectedGameObject != null;
        }


        /// <summary>
        /// Each component is a plain dot product and is not normalized: with xVec (1,0,0) and yVec
        /// (0,0,1), a hit 2 units along x and 3 along z gives (2, 3).
        /// </summary>
        private Vector2 CalculateVector(Vector3 delta)
        {
            return new Vector2()
            {
                x = Vector3.Dot(xVec, delta),
                y = Vector3.Dot(yVec, delta),
            };
        }
    }

}
