/*
 * Serializable key/result pair stored by a MapAsset; the key-only constructor leaves result at its
 * default value.
 */
using UnityEngine;

namespace Obbera.TelbeDex.Data.Mapping
{
	[System.Serializable]
	public abstract class MapAssetEntry<TKey, TResult>
	{
		public TKey		key;
		public TResult	result;

		public MapAssetEntry()
		{
		}

		public MapAssetEntry(TKey key, TResult result)
		{
			this.key = key;
			this.result = result;
		}

		public MapAssetEntry(TKey key)
		{
			this.key = key;
			this.result = default;
		}
	}
}
