/*
 * Schedules callbacks and per-frame value updates on Unity's coroutine system. The IEnumerator
 * methods hold the timing logic and do nothing until they are started. The MonoBehaviour
 * extensions start them with StartCoroutine and return the Coroutine handle. A caller needs that
 * handle for StopCoroutine, because the repeating and sprite-cycling loops never end on their own.
 * LerpOverTime feeds a setter each frame from a StopWatch, and the animation helpers cycle a
 * sprite array at a fixed interval.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Obbera.TelbeDex.Utils;

namespace Obbera.TelbeDex.Utils.Extensions
{
    public static class CoroutineExtensions
    {
        /// <summary>
        /// Calls the callback once after delay, then every frequency seconds; the loop has no exit,
        /// so it ends only when stopped or when its host is disabled or destroyed. With delay 0 and
        /// frequency 1, calls come at about 0, 1, 2 seconds and onward. WaitForSeconds uses scaled
        /// time, so a timeScale of 0 pauses it.
        /// </summary>
        public static IEnumerator WaitThenDoRepeated(float delay, float frequency, Action callback)
        {
            yield return new WaitForSeconds(delay);
            callback.Invoke(              );
            while (true)
            {
                yield return new WaitForSeconds(frequency);
                callback.Invoke();
            }
        }

        public static IEnumerator WaitThenDo(float time, Action callback)
        {
            yield return new WaitForSeconds(time);
            callback.Invoke();
        }

        public static IEnumerator WaitUntilThenDo(Func<bool> check, Action callback)
        {
            // WaitUntil evaluates check once per frame, so check should return quickly; if it
            // never returns true, the callback never runs.
            yield return new WaitUntil(check);
            callback.Invoke();
        }

        public static IEnumerator LerpOverTime(Action<float> action, float duration, float start, float end, Action callback = null)
        {
            StopWatch stopWatch = StopWatch.CreateAndStart();

            // Each frame the StopWatch's fraction for duration is mapped onto start..end and
            // passed to action; Mathf.Lerp clamps its factor to 0..1.
            while (stopWatch.Elapsed < duration)
            {
                var lerpVal = stopWatch.LerpValFor(duration);
                var lerped = Mathf.Lerp(start, end, lerpVal);
                action.Invoke(lerped);
                yield return null;
            }
            // Finalize
            action.Invoke(end);
            // By here action has already received exactly end, because the loop stops once Elapsed
            // reaches duration without a frame at that point, and is skipped when duration is 0 or
            // less. The callback therefore always follows the final value.
            callback?.Invoke();
        }

        #region Wrappers for MonoBehaviours
        public static Coroutine WaitThenDoRepeated(this MonoBehaviour me, float time, Action callback)
        {
            // Uses time as both delay and interval, so the first call comes after one interval
            // rather than immediately.
            return WaitThenDoRepeated(me, time, time, callback);
        }

        public static Coroutine WaitThenDoRepeated(this MonoBehaviour me, float delay, float frequency, Action callback)
        {
            return me.StartCoroutine(WaitThenDoRepeated(delay, frequency, callback));
        }

        public static Coroutine WaitThenDo(this MonoBehaviour me, float time, Action callback)
        {
            return me.StartCoroutine(WaitThenDo(time, callback));
        }

        public static Coroutine WaitUntilThenDo(this MonoBehaviour me, Func<bool> check, Action callback)
        {
            return me.StartCoroutine(WaitUntilThenDo(check, callback));
        }

        public static Coroutine LerpOverTime(this MonoBehaviour me, Action<float> action, float duration, float start, float end, Action callback = null)
        {
            return me.StartCoroutine(LerpOverTime(action, duration, start, end, callback));
        }
        #endregion

        #region General Coroutines
        // Animations
        public static Coroutine AnimateImage(this MonoBehaviour me, Image img, float timePerSprite, Sprite[] sprites)
        {
            // The coroutine is hosted by img, not by me, so it keeps running while me is disabled
            // and stops when the Image's GameObject is deactivated or the Image is destroyed.
            return img.StartCoroutine(AnimateImg(img, timePerSprite, sprites));
        }

        /// <summary>
        /// Shows sprites in order forever, wrapping with modulo: with 3 sprites the index runs 0,
        /// 1, 2, 0. The first sprite appears immediately, since the wait follows each assignment.
        /// An empty array throws on the first access.
        /// </summary>
        private static IEnumerator AnimateImg(Image img, float timePerSprite, Sprite[] sprites)
        {
            var index = 0;
            while (true)
            {
                img.sprite = sprites[index];
                index = (index + 1) % sprites.Length;
                yield return new WaitForSeconds(timePerSprite);
            }
        }

        public static Coroutine AnimateSprite(this MonoBehaviour me, SpriteRenderer renderer, float timePerSprite, Sprite[] sprites)
        {
            // Unlike AnimateImage, this coroutine is hosted by me.
            return me.StartCoroutine(AnimateImg(renderer, timePerSprite, sprites));
        }

        /// <summary>
        /// Same cycling as the Image overload, but it targets a SpriteRenderer.
        /// </summary>
        private static IEnumerator AnimateImg(SpriteRenderer img, float timePerSprite, Sprite[] sprites)
        {
            var index = 0;
            while (true)
            {
                img.sprite = sprites[index];
                index = (index + 1) % sprites.Length;
                yield return new WaitForSeconds(timePerSprite);
            }
        }
        #endregion
    }
}
