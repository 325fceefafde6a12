using DG.Tweening;
using System;
using UnityEngine;
using Obbera.TelbeDex.Utils.Extensions;

namespace Obbera.TelbeDex.Tweens.TweenScripts
{
	public class Wobble : MonoBehaviour
	{
		#region Inspector

		[SerializeField] private bool autoStart = true;
		[SerializeField] private Mode mode;
		[SerializeField] private float randomDelayMax = 0.3f;

		public Vector3 offset = new Vector3(0, 20, 0);
		public float halfPeriod = 2;
		public int loopsBeforeInterval = 1;
		public float appendedInterval = 0;
		public float prependedInterval = 0;

		public Ease ease = Ease.InOutSine;

		#endregion

		private Vector3 startPos;

		private Tween tween;
		private bool initialized = false;

		enum Mode { LocalPos, AnchoredPos }

		private void Start()
		{
			if (autoStart)
				this.WaitThenDo(UnityEngine.Random.Range(0, randomDelayMax), Init);
		}

		public void Init()
		{
			// Guards against building a second looping sequence if Init is called again, or after
			// ResetTween has built one.
			if (!initialized)
			{
				BeginTween();
				initialized = true;
			}
		}

		public void ResetTween()
		{
			// Stop puts the object back at startPos first, so the new tween measures its offset
			// from the rest position rather than from mid-wobble.
			Stop();
			BeginTween();
			initialized = true;
		}

		public void Stop()
		{
			// Before a tween exists there is nothing to stop, and startPos is not yet recorded.
			if (tween == null)
				return;
			tween.Kill();
			// The sequence is recyclable, so the killed instance may come back as another tween.
			tween = null;

			switch (mode)
			{
                case Mode.LocalPos:
					transform.localPosition = startPos;
					break;
                case Mode.AnchoredPos:
					GetComponent<RectTransform>().anchoredPosition = startPos;
					break;
                default:
                    break;
            }
		}

		private void BeginTween()
		{
			Sequence sequence = DOTween.Sequence();
			sequence.SetRecyclable();

			sequence.Append(GenerateWobbleTween());
			sequence.AppendInterval(appendedInterval);
			// Prepending after appending still places the prepended interval before the wobble, so
			// one pass is prepended, wobble, appended.
			sequence.PrependInterval(prependedInterval);

			sequence.SetLoops(-1);

			tween = sequence;
		}

		private Tween GenerateWobbleTween()
		{
			Sequence seq = DOTween.Sequence();

			Tweener wobble;
			switch (mode)
			{
				case Mode.LocalPos:

					// The rest position is captured here each time a tween is built, and Stop
					// returns to it.
					startPos = transform.localPosition;
					Vector3 localPoint = transform.localPosition + offset;

					// Yoyo with 2 loops goes out to the offset and back, so one wobble lasts 2 *
					// halfPeriod, e.g. 4 s for halfPeriod 2.
					wobble = transform.DOLocalMove(localPoint, halfPeriod).SetLoops(2, LoopType.Yoyo).SetEase(ease);

					break;

				case Mode.AnchoredPos:
					RectTransform rt = GetComponent<RectTransform>();
					startPos = rt.anchoredPosition;
					// Only the x and y of offset apply to an anchored position.
					Vector2 anchorPoint = rt.anchoredPosition + (Vector2)offset;

					wobble = rt.DOAnchorPos(anchorPoint, halfPeriod).SetLoops(2, LoopType.Yoyo).SetEase(ease);
					break;

				default:
					throw new NotImplementedException();
			}

			seq.Append(wobble);
			seq.SetLoops(loopsBeforeInterval);
			seq.SetRecyclable();

			return seq;
		}

		private void OnDestroy()
		{
			tween.Kill();
		}
	}

}
