using DG.Tweening;
using UnityEngine;

namespace Obbera.TelbeDex.Tweens.TweenScripts
{
	public class Spin : MonoBehaviour
	{
		#region Inspector

		[SerializeField] private bool autoStart = true;
		[SerializeField] private Mode mode;
		[SerializeField] private bool loops = true;
		[SerializeField] private float spin = 360; // Degrees
		[SerializeField] private Vector3 axis = Vector3.up;
		[SerializeField] private float period = 3;
		[SerializeField] private int loopsBeforeDelay = 2;
		[SerializeField] private float delay = 3;
		[SerializeField] private Ease ease = Ease.Linear;

		#endregion

		private Tween tween;

		public enum Mode { Clockwise, CounterClockwise }

		public void Start()
		{
			if (autoStart)
				Rotate();
		}

		public void Rotate()
		{
			// CounterClockwise negates the angle, so a negative spin flips the direction again.
			float spinSigned = mode == Mode.Clockwise ? spin : -spin;
			// A second call replaces the running spin rather than stacking on it.
			tween.Kill();

			Sequence sequence = DOTween.Sequence();
			// RotateMode.LocalAxisAdd adds the angle to the current local rotation, so a 360 spin
			// is not collapsed to zero; the inner tween repeats loopsBeforeDelay times per
			// sequence pass.
			Tweener spinner = transform.DORotate(axis * spinSigned, period, RotateMode.LocalAxisAdd).SetEase(ease).SetLoops(loopsBeforeDelay);
			sequence.Append(spinner);
			sequence.AppendInterval(delay);

			// -1 makes the sequence repeat forever; otherwise it stops after loopsBeforeDelay
			// spins and the delay.
			if (loops)
				sequence.SetLoops(-1);

			this.tween = sequence;
		}

		private void OnDestroy()
		{
			// The sequence is not tied to this object, so it is killed here to stop it touching a
			// destroyed transform.
			if (tween != null)
				tween.Kill();
		}
	}
}
