/*
 * Tweens this object's local position to a goal set per state when raised or lowered. Each Setup's
 * goal is the target's position expressed in the parent's space, or the object's own local
 * position when there is no target. The goal can optionally be frozen at Init.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using System;
using DG.Tweening;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	public class LocalOffsetFlagListener : FlagListenerBehaviour
	{
		[Serializable]
		class Setup
		{
			public bool lockPositionAtStart;
			public Transform target;

			public float tweenDuration = 0.5f;
			public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			public Vector3? ActivePosition { get; private set; }

			public void OnStart(LocalOffsetFlagListener owner)
			{
				if (lockPositionAtStart)
				{
					ActivePosition = CalculatePosition(owner);
				}
			}

			/// <summary>
			/// With lockPositionAtStart, the value computed in OnStart is returned from then on.
			/// Otherwise the goal is recomputed on each flag change, so it follows a moving target.
			/// When a target is set, the owner must have a parent.
			/// </summary>
			private Vector3 CalculatePosition(LocalOffsetFlagListener owner)
			{
				if (lockPositionAtStart)
				{
					if (ActivePosition.HasValue)
					{
						return ActivePosition.Value;
					}
				}
				if (target == null)
				{
					return owner.transform.localPosition;
				}
				return owner.transform.parent.InverseTransformPoint(target.position);
			}

			public Tween ApplyTo(LocalOffsetFlagListener owner)
			{
				return owner.transform.DOLocalMove(CalculatePosition(owner), tweenDuration).SetEase(animationCurve);
			}
		}

		[SerializeField] Setup raisedSetup;
		[SerializeField] Setup loweredSetup;

		Tween tween;

		/// <summary>
		/// Snapshots the locked goals here. Without a target this records the local position at
		/// Init, so that state returns the object to where it started.
		/// </summary>
		protected override void Init()
		{
			raisedSetup.OnStart(this);
			loweredSetup.OnStart(this);
		}

		protected override void OnLowered()
		{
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
