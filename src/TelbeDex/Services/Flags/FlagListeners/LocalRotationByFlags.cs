/*
 * Tweens this object's local rotation to a fixed Euler angle per state when raised or lowered.
 * Each state has its own duration and easing curve.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using Obbera.TelbeDex.Utils.Extensions;
using System;
using DG.Tweening;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	public class LocalRotationByFlags : FlagListenerBehaviour
	{
		[Serializable]
		class Setup
		{
			public Vector3 value;

			public float tweenDuration = 0.5f;
			public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

			public Tween ApplyTo(LocalRotationByFlags owner)
			{
				return owner.transform.DOLocalRotate(value, tweenDuration).SetEase(animationCurve);
			}
		}

		[SerializeField] Setup raisedSetup;
		[SerializeField] Setup loweredSetup;

		Tween tween;

		protected override void Init() { }

		protected override void OnLowered()
		{
			// Kills a running rotation first, so the new tween starts from the current angle
			// instead of competing with the old one.
			if (tween != null && tween.active)
			{
				tween.Kill();
			}
			tween = loweredSetup.ApplyTo(this);
		}

		protected override void OnRaised()
		{
			if (tween != null && tween.active)
			{
				tween.Kill();
			}
			tween = raisedSetup.ApplyTo(this);
		}
	}

}
