/*
 * Turns mouse or first-touch drags into one-frame swipe directions for grid movement. While a
 * press is held, Update records positions and times into a sliding window. Once the window holds
 * at least minFrames samples and the speed between its oldest and newest sample exceeds
 * SwipeThreshold, the dominant-axis part of that movement becomes SwipeDelta for that frame and
 * the window is cleared. CalculateDirection then turns SwipeDelta into the four direction flags,
 * and Direction exposes SwipeDelta.
 */
using System.Collections.Generic;
using Obbera.Grids;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Obbera.IcoBitZip.IngameScene.PlayerModule
{
    public class PlayerSwipeInput : MonoBehaviour, IGridDirectionProvider
    {

        private bool tap;
        private bool SwipeLeft;
        private bool SwipeRight;
        private bool SwipeUp;
        private bool SwipeDown;
        private bool isDragging = false;
        private Vector2 StartTouch;
        private Vector2 SwipeDelta;
        private Vector2 BufferDelta;
        private float Timer;
        private Vector2 currentDelta;
        private Vector2 currentDeltaPivot;
        /// <summary>
        /// Window size in samples; minFrames must not exceed it, or the window never holds enough
        /// samples to report a swipe.
        /// </summary>
        [SerializeField] private int maxbuffer = 10;
        private List<Vector2> TouchBuffer = new List<Vector2>();
        private List<float> TimeBuffer = new List<float>();
        [SerializeField] private int minFrames = 5;
        /// <summary>
        /// Measured in screen pixels per second, since positions are screen coordinates and times
        /// come from Time.time.
        /// </summary>
        [SerializeField] private int SwipeThreshold = 2500;

        public bool GetTap { get { return tap; } }
        public Vector2 GetSwipeDelta { get { return SwipeDelta; } }
        public bool GetSwipeLeft { get { return SwipeLeft; } }
        public bool GetSwipeRight { get { return SwipeRight; } }
        public bool GetSwipeDown { get { return SwipeDown; } }
        public bool GetSwipeUp { get { return SwipeUp; } }
        public Vector2 Direction => SwipeDelta;

        /// <summary>
        /// Timer is cleared too, so each drag gets its own 0.2s of tracking.
        /// </summary>
        private void Reset()
        {
            StartTouch = SwipeDelta = currentDeltaPivot = currentDelta = Vector2.zero;
            isDragging = false;
            Timer = 0;
            TouchBuffer.Clear();
            TimeBuffer.Clear();
        }

        private void Update()
        {
            // Cleared every frame, so each flag is true for at most the one frame its event
            // happened.
            tap = SwipeLeft = SwipeRight = SwipeUp = SwipeDown = false;

            if (Input.GetMouseButtonDown(0))
            {
                tap = true;
                isDragging = true;
                StartTouch = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                isDragging = false;
                Reset();
            }

            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    tap = true;
                    isDragging = true;
                }
                else if (Input.touches[0].phase == TouchPhase.Canceled || Input.touches[0].phase == TouchPhase.Ended)
                {
                    Reset();
                }
            }

            if (isDragging)
            {
                Timer += Time.deltaTime;
                // Zeroed on each dragging frame, so Direction is non-zero only on the frame a
                // swipe is detected.
                SwipeDelta = Vector2.zero;
                if (IsSwiping())
                {
                    TouchBuffer.Add(CurrentTouch());
                    TimeBuffer.Add(Time.time);

                    // Dropping the oldest sample keeps the window at maxbuffer entries, so speed
                    // is measured over the most recent motion only.
                    if (TouchBuffer.Count > maxbuffer)
                    {
                        TouchBuffer.RemoveAt(0);
                        TimeBuffer.RemoveAt(0);
                    }

                    float timeSwiped = 0;

                    if (TouchBuffer.Count >= 2)
                    {
                        float dx = Mathf.Abs(TouchBuffer[TouchBuffer.Count - 1].x - TouchBuffer[0].x);
                        float dy = Mathf.Abs(TouchBuffer[TouchBuffer.Count - 1].y - TouchBuffer[0].y);
                        currentDeltaPivot = TouchBuffer[TouchBuffer.Count - 1] - TouchBuffer[0];

                        // Only the larger axis is kept, so a move of (200, 30) becomes (200, 0).
                        if (dx > dy)
                        {
                            currentDelta = new Vector2(currentDeltaPivot.x, 0);
                        }
                        else
                        {
                            currentDelta = new Vector2(0, currentDeltaPivot.y);
                        }

                        timeSwiped = TimeBuffer[TimeBuffer.Count - 1] - TimeBuffer[0];
                    }

                    Vector2 speedVec = currentDeltaPivot / timeSwiped;

                    // Example with minFrames 5: five samples spanning 0.05s with a movement of
                    // (200, 30) give a speed of about 4045, which is above 2500, so SwipeDelta
                    // becomes (200, 0).
                    if (TouchBuffer.Count >= minFrames && speedVec.magnitude > SwipeThreshold)
                    {
                        SwipeDelta = currentDelta;
                        // Clearing the window means a second swipe in the same drag needs
                        // minFrames fresh samples.
                        TouchBuffer.Clear();
                        TimeBuffer.Clear();
                    }

                    // With no touches, which means a mouse drag, Reset also clears isDragging. A
                    // mouse drag therefore stops being tracked 0.2s after the press and resumes
                    // only on the next button press.
                    if (Timer > 0.2f && Input.touchCount == 0)
                    {
                        Reset();
                        Timer = 0;
                    }

                    Debug.Log("SwipeDelta - " + SwipeDelta);
                }

                CalculateDirection();
            }
        }

        private static bool IsSwiping()
        {
            return Input.touchCount > 0 || Input.GetMouseButton(0);
        }

        private void CalculateDirection()
        {
            float x = SwipeDelta.x;
            float y = SwipeDelta.y;

            // Ties take the vertical branch, and a zero delta sets no flag.
            if (Mathf.Abs(x) > Mathf.Abs(y))
            {
                if (x < 0)
                {
                    SwipeLeft = true;
                }
                else if (x > 0)
                {
                    SwipeRight = true;
                }
            }
            else
            {
                if (y < 0)
                {
                    SwipeDown = true;
                }
                else if (y > 0)
                {
                    SwipeUp = true;
                }
            }
        }

        private static Vector2 CurrentTouch()
        {
            if (Application.isMobilePlatform)
            {
                return Input.touches[0].position;
            }
            else
            {
                return Input.mousePosition;
            }
        }
    }
}
