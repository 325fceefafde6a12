/*
 * Tweens this object's world position to a goal set per state when raised or lowered. It can also
 * shift any world point by the displacement the object would make to reach a locked goal.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using Obbera.TelbeDex.Utils.Extensions;
using System;
using DG.Tweening;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	public class PositioningFlagListener : FlagListenerBehaviour
	{
		[Serializable]
		class Setup
		{
			public bool lockPositionAtStart;
			public Transform target;

			public Vector3 localOffset;
			public Vector3 worldOffset;

			public float tweenDuration = 0.5f;
			public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
			public Vector3? ActivePosition { get; private set; }

			public void OnStart(PositioningFlagListener owner)
			{
				if (lockPositionAtStart)
				{
					ActivePosition = CalculatePosition(owner);
				}
			}

			private Vector3 CalculatePosition(PositioningFlagListener owner)
			{
				if (lockPositionAtStart)
				{
					if (ActivePosition.HasValue)
					{
						return ActivePosition.Value;
					}
				}
				// The goal is the reference's position, plus localOffset turned by the reference's
				// rotation and scale, plus worldOffset. For example, a reference at (0,0,0) scaled
				// by 2, with localOffset (1,0,0) and worldOffset (0,1,0), gives (2,1,0). Without a
				// target the object itself is the reference, so the offsets are measured from
				// where it currently is.
				var t = this.target == null ? owner.transform : this.target;
				return t.position
					+ t.TransformVector(localOffset)
					+ worldOffset;
			}

			public Tween ApplyTo(PositioningFlagListener owner)
			{
				return owner.transform.DOMove(CalculatePosition(owner), tweenDuration).SetEase(animationCurve);
			}
		}

		[SerializeField] Setup raisedSetup;
		[SerializeField] Setup loweredSetup;

		Tween tween;

		/// <summary>
		/// Locked goals are snapshotted here from the object's position at Init.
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

		public Vector3 TransformPointToRaisedWorld(Vector3 posWorldSpace)
		{
			return TransformPointToSetupWorld(posWorldSpace, raisedSetup);
		}

		public Vector3 TransformPointToLoweredWorld(Vector3 posWorldSpace)
		{
			return TransformPointToSetupWorld(posWorldSpace, loweredSetup);
		}

		/// <summary>
		/// Needs the setup to have lockPositionAtStart; otherwise ActivePosition has no value and
		/// .Value throws. For example, with the object at (0,0,0) and a goal of (0,5,0), point
		/// (1,1,0) moves to (1,6,0).
		/// </summary>
		private Vector3 TransformPointToSetupWorld(Vector3 posWorldSpace, Setup setup)
		{
			var diff = setup.ActivePosition.Value - transform.position;
			return posWorldSpace + diff;
		}
	}
}
