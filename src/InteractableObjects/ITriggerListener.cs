namespace Obbera.InteractableObjects
{
	/// <summary>
	/// Told by a TriggerFor when an object of type T enters or leaves its trigger.
	/// </summary>
	public interface ITriggerListener<T>
	{
		void OnObjectEntered(T obj);
		void OnObjectLeft(T obj);
	}
}
