using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Pooling
{
	/// <summary>
	/// Non-generic shortcut for pools of plain IPoolable objects.
	/// </summary>
	public class ObjectPool : ObjectPool<IPoolable>
	{
		public ObjectPool(IPoolable prefab, int startingPoolSize, Transform origin)
			: base(prefab, startingPoolSize, origin)
		{
		}
	}


	// Simple and easy utility for spawning GameObjects from a pool.
	public class ObjectPool<T> where T : IPoolable<T>
	{
		private T         prefab;
		private Transform origin;

		// Number of gameobjects built by the pool.
		private int totalObjects = 0;

		// List of the game objects currently waiting in the pool
		private List<T> pooledObjects;

		// When the pool is too small, every time we need more, this is the amount we'll multiple the pool size by.
		private float increaseFactor;

		public ObjectPool(T prefab, int startingPoolSize, Transform origin, float increaseFactor = 2f)
		{
			this.prefab = prefab;
			this.origin = origin;
			this.increaseFactor = increaseFactor;

			BuildPool(startingPoolSize);
		}

		public T Spawn()
		{
			if(pooledObjects.Count == 0)
			{
				IncreasePool();
			}

			// Takes from the front; despawned objects are added at the back, so the longest-idle
			// object is reused first.
			var spawned = pooledObjects[0];
			pooledObjects.RemoveAt(0);
			spawned.OnSpawned();
			return spawned;
		}

		public void Despawn(T obj)
		{
			// Re-parented under the origin before OnDespawned, so the object leaves whatever
			// hierarchy it was spawned into.
			obj.gameObject.transform.SetParent(origin);
			obj.OnDespawned();
			pooledObjects.Add(obj);
		}

		private void BuildPool(int startingPoolSize)
		{
			// The capacity is clamped, because List throws on a negative capacity; a negative size
			// then simply builds nothing.
			pooledObjects = new List<T>(Math.Max(0, startingPoolSize));
			BuildUntilSizeIs(startingPoolSize);
		}

		private void IncreasePool()
		{
			// Grows by the factor but always by at least one, so an empty pool or a factor of 1 or
			// less still works: 0 objects give 1, and 10 objects with a factor of 2 give 20.
			var sizeTarget = Math.Max(totalObjects + 1, (int)(totalObjects * increaseFactor));
			BuildUntilSizeIs(sizeTarget);
		}

		private void BuildUntilSizeIs(int targetSize)
		{
			while(totalObjects < targetSize)
			{
				totalObjects++;
				pooledObjects.Add(BuildObject());
			}
		}

		private T BuildObject()
		{
			var obj = UnityEngine.Object.Instantiate(prefab.gameObject, origin).GetComponent<T>();
			// OnDespawned is called right after build, so new objects start in the same inactive
			// state as returned ones.
			obj.OnBuilt(this);
			obj.OnDespawned();
			return obj;
		}
	}
}
