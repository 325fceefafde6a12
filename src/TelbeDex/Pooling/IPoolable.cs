using UnityEngine;

namespace Obbera.TelbeDex.Pooling
{
	/// <summary>
	/// Anything an ObjectPool can hold. OnBuilt runs once when the pool creates the object;
	/// OnSpawned and OnDespawned run each time it leaves and returns to the pool.
	/// </summary>
	public interface IPoolable<T> where T : IPoolable<T>
	{
		GameObject gameObject { get; }

		void OnBuilt(ObjectPool<T> pool);
		void OnSpawned();
		void OnDespawned();
	}

	public interface IPoolable : IPoolable<IPoolable>
	{
	}
}
