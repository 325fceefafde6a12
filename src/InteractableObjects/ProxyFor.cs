using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Obbera.InteractableObjects
{
	// This is a component that will forward (proxy) calls to another object.
	// Primarily useful for cases when a collider can't be on the same GameObject
	// as the proxied object for whatever reason.
	public abstract class ProxyFor<T> : MonoBehaviour
	{
		[SerializeField]
		private bool setManually;

		[ShowIf(nameof(setManually))]
		[SerializeField]
		private T manualTarget;

		public T Target { get; private set; }

		private void Awake()
		{
			// A manual target takes precedence; with none set, the nearest component of type T on
			// this object or its parents is used. Resolved once in Awake, so later hierarchy
			// changes are not picked up.
			Target = manualTarget != null ? manualTarget : FindTarget();
		}

		private T FindTarget()
		{
			return GetComponentInParent<T>();
		}
	}
}
