/*
 * Moves an object endlessly out by an offset and back, using either its local position or its
 * RectTransform anchored position, with timings drawn from RandomFloat fields. Start can call Init
 * after a random delay. Init builds the looping sequence once, and ResetTween stops and rebuilds
 * it. Stop kills the sequence and returns the object to where the sequence was built. Random
 * values are read when a sequence is built, so every loop of that sequence reuses the same
 * timings.
 */
using DG.Tweening;
using Obbera.TelbeDex.Utils;
using Obbera.TelbeDex.Utils.Extensions;
using UnityEngine;

namespace Obbera.TelbeDex.Tweens.TweenScripts
{
    public class RandomWobble : MonoBehaviour
    {
        /// <summary>
        /// Chooses which position is tweened and restored; AnchoredPos needs a RectTransform on
        /// this object.
        /// </summary>
        [SerializeField] private Mode mode;
        [SerializeField] bool autoStart = true;
        [SerializeField] RandomFloat delay;

        public Vector3 offset = new Vector3(0, 1, 0);
        public int loopsBeforeInterval = 1;
        public RandomFloat offsetMultiplier;
        public RandomFloat halfPeriod;
        public RandomFloat appendedInterval;
        public RandomFloat prependedInterval;
        public Ease ease = Ease.InOutSine;

        /// <summary>
        /// The position recorded when the wobble is built, which Stop restores. In AnchoredPos mode
        /// only x and y are used.
        /// </summary>
        Vector3 startPos;

        Tween tween;
        bool initialized = false;

        enum Mode
        {
            LocalPos,
            AnchoredPos,
        }

        void Start()
        {
            // With autoStart off, nothing moves until Init or ResetTween is called.
            if (autoStart)
                this.WaitThenDo(delay.Value, Init);
        }

        public void Init()
        {
            // The guard makes repeated Init calls harmless; ResetTween bypasses it and sets it, so a
            // pending automatic start builds no second sequence.
            if (!initialized)
            {
                BeginTween();
                initialized = true;
            }
        }

        public void ResetTween()
        {
            // Stopping first puts the object back at its rest position, so the rebuilt wobble
            // records that position rather than a point mid-swing.
            Stop();
            BeginTween();
            initialized = true;
        }

        public void Stop()
        {
            // Before any tween starts there is nothing to stop, and startPos is not yet recorded.
            if (tween == null)
                return;
            // The tween field is not cleared, so a later Stop kills it again and restores startPos
            // again.
            tween.Kill();

            switch (mode)
            {
                case Mode.LocalPos:
                    transform.localPosition = startPos;
                    break;
                case Mode.AnchoredPos:
                    GetComponent<RectTransform>().anchoredPosition = startPos;
                    break;
            }
        }


        void BeginTween()
        {
            // Each loop of the outer sequence waits prependedInterval, plays the wobble
            // loopsBeforeInterval times, then waits appendedInterval. A loop count of -1 repeats
            // forever.
            var sequence = DOTween.Sequence();
            sequence.Append(GenerateWobbleTween());
            sequence.AppendInterval(appendedInterval.Value);
            sequence.PrependInterval(prependedInterval.Value);
            sequence.SetLoops(-1);

            tween = sequence;
        }

        Tween GenerateWobbleTween()
        {
            var sequence = DOTween.Sequence();

            Tween moveTween;
            switch (mode)
            {
                case Mode.LocalPos:
                    startPos = transform.localPosition;
                    Vector3 locPos = transform.localPosition + offset;
                    // Going out and back as a Yoyo of two loops makes halfPeriod half a full
                    // swing.
                    moveTween = transform.DOLocalMove(locPos, halfPeriod.Value).SetLoops(2, LoopType.Yoyo)
                        .SetEase(ease);
                    break;
                case Mode.AnchoredPos:
                    var rt = GetComponent<RectTransform>();
                    startPos = rt.anchoredPosition;
                    // offset is cast to Vector2, so its z part is ignored in this mode.
                    moveTween = rt.DOAnchorPos(rt.anchoredPosition + (Vector2) offset, halfPeriod.Value)
                        .SetLoops(2, LoopType.Yoyo).SetEase(ease);
                    break;
                default:
                    throw new System.NotImplementedException();
            }

            sequence.Append(moveTween);
            // Example: loopsBeforeInterval 3 with halfPeriod 0.5 gives three out-and-back swings,
            // three seconds in all, before the appended pause.
            sequence.SetLoops(loopsBeforeInterval);

            return sequence;
        }

        void OnDestroy()
        {
            // Killing here keeps the endless sequence from outliving the object.
            tween.Kill();
        }
    }
}
