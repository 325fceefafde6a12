/*
 * Tracks which T objects are inside this trigger collider and tells the listener given to Init
 * when one enters or fully leaves, so Init must run before the first trigger event or the listener
 * call throws. Each object keeps a list of its colliders inside, so an object with several
 * colliders is reported only once.
 */
using UnityEngine;
using UnityEngine.Events;
using System;
using NaughtyAttributes;
using Obbera.TelbeDex.Utils.Extensions;
using System.Collections.Generic;

namespace Obbera.InteractableObjects
{
	[RequireComponent(typeof(Collider))]
	public class TriggerFor<T> : MonoBehaviour
	{
		private ITriggerListener<T> triggerListener;

		private Dictionary<T, List<Collider>> collidersInside = new Dictionary<T, List<Collider>>();
		
		public void Init(ITriggerListener<T> triggerListener)
		{
			this.triggerListener = triggerListener;
		}

		private void Awake()
		{
			Type type = typeof(T);
		}

		private void OnTriggerEnter(Collider col)
		{
			T obj = FindComponentIn(col);
			if(obj == null)
			{
				return;
			}

			var entry = GetEntryFor(obj);
			entry.Add(col);
			// With two colliders on one object, the first enter makes the count 1 and notifies,
			// the second makes it 2 and stays silent; on exit the count goes 1 then 0, and only
			// the 0 notifies.
			if(entry.Count == 1)
			{
				triggerListener.OnObjectEntered(obj);
			}
		}

		private void OnTriggerExit(Collider col)
		{
			T obj = FindComponentIn(col);
			if(obj == null)
			{
				return;
			}

			var entry = GetEntryFor(obj);
			entry.Remove(col);
			if(entry.Count == 0)
			{
				triggerListener.OnObjectLeft(obj);
			}
		}

		/// <summary>
		/// Looks on the collider's own GameObject for T first, then for a ProxyFor&lt;T&gt; and
		/// takes its Target; returns null when neither is there, and the callers then ignore the
		/// collider.
		/// </summary>
		private static T FindComponentIn(Collider col)
		{
			var component = col.GetComponent<T>();

			if (component == null)
			{
				var proxy = col.GetComponent<ProxyFor<T>>();
				if (proxy != null)
				{
					component = proxy.Target;
				}
			}

			return component;
		}

		private List<Collider> GetEntryFor(T obj)
		{
			if(!collidersInside.ContainsKey(obj))
			{
				collidersInside.Add(obj, new List<Collider>());
			}
			return collidersInside[obj];
		}
	}
}
