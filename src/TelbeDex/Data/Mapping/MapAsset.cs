/*
 * Inspector-edited list of key/result entries that can be turned into dictionaries, or topped up
 * with default keys. ToDictionary throws if two entries share a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;

namespace Obbera.TelbeDex.Data.Mapping
{
	/**
		Inherit from this class to define and populate a generic key-value map.
		Cannot be instantiated at runtime.

	**/
	public abstract class MapAsset<TKey, TElement, TEntry> : ScriptableObject where TEntry : MapAssetEntry<TKey, TElement>
	{
		[SerializeField]
		private List<TEntry> entries = new List<TEntry>();

		public IEnumerable<TEntry> AllEntries => entries.AsReadOnly();

		protected abstract IEnumerable<TKey> DefaultKeys { get; }
		
		protected abstract bool IsEqual(TKey k1, TKey k2);


		public Dictionary<TKey, TElement> ToDictionary()
		{
			return entries.ToDictionary(
				e => e.key,
				e => e.result
			);
		}

		public Dictionary<TKey, T> ToDictionary<T>(Func<TElement, T> func)
		{
			return entries.ToDictionary(
				e => e.key,
				e => func(e.result)
			);
		}

		public Dictionary<TKey, T> ToDictionary<T>(Func<TElement, TKey, T> func)
		{
			return entries.ToDictionary(
				e => e.key,
				e => func(e.result, e.key)
			);
		}
		
		[Button]
		public void PopulateDefault()
		{
			// The filter is lazy and runs again for each key during the loop below, so it sees
			// entries added earlier in that loop: a key listed twice in DefaultKeys is added once.
			// Entries already present are left untouched.
			var DefaultKeysMissingFromEntries =
				DefaultKeys
				.Where(k => !entries.Any(e => IsEqual(e.key, k)));
					
			foreach(var key in DefaultKeysMissingFromEntries)
			{
				entries.Add(BuildEntryFor(key));
			}
		}

		protected abstract TEntry BuildEntryFor(TKey key);
	}
}
