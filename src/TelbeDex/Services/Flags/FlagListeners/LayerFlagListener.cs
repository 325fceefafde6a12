/*
 * Moves this object's transform when raised or lowered, following one Setup per state. A setup can
 * move it into a layer from LayeringService, under a chosen transform, or back under the parent it
 * had at Init.
 */
using Obbera.TelbeDex.Services.Flags.Internal;
using Obbera.TelbeDex.Services.Layering;
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
	public class LayerFlagListener : FlagListenerBehaviour
	{
		public enum Target
		{
			Layer,
			Transform,
			OriginalParent,
		}

		[Serializable]
		class Setup
		{
			public Target TargetType;
			public Transform TransformTarget;
			public string LayerCanvasID, LayerID;

			/// <summary>
			/// Nested in LayerFlagListener, so it can read the listener's private layeringService
			/// and originalParent. Both are set in Init, so Init must run before either setup is
			/// applied.
			/// </summary>
			public void ApplyTo(LayerFlagListener listener)
			{
				switch (TargetType)
				{
					case Target.Layer:
						listener.transform.MoveToLayer(listener.layeringService.GetLayer(LayerCanvasID, LayerID));
						break;
					case Target.Transform:
						// SetParent without a second argument keeps the world position, so the
						// object changes parent without moving.
						listener.transform.SetParent(TransformTarget);
						break;
					case Target.OriginalParent:
						listener.transform.SetParent(listener.originalParent);
						break;
					default:
						throw new NotImplementedException();
				}
			}
		}

		[SerializeField] Setup raisedSetup;
		[SerializeField] Setup loweredSetup;

		Transform originalParent;
		LayeringService layeringService;

		protected override void Init()
		{
			this.layeringService = ServiceManager.Get<LayeringService>();
			this.originalParent = transform.parent;
		}

		protected override void OnLowered()
		{
			loweredSetup.ApplyTo(this);
		}

		protected override void OnRaised()
		{
			raisedSetup.ApplyTo(this);
		}
	}
}
