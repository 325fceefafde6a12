using System.Collections.Generic;
using UnityEngine;

namespace Obbera.TelbeDex.Data.Mapping
{
	// This is just a key-value pair that can be viewed and edited in the inspector.
	[System.Serializable]
	public abstract class StringMapping<T>
	{
		public string key;
		public T      value;
	}

	public static class StringMappingExtensions
	{
		public static Dictionary<string, T> ConvertToDictionary<T>(this StringMapping<T>[] mappings)
		{
			// Add throws on a duplicate key, so every key in the array must be unique.
			var dict = new Dictionary<string, T>(mappings.Length);
			foreach(var m in mappings)
			{
				dict.Add(m.key, m.value);
			}
			return dict;
		}
	}
}
