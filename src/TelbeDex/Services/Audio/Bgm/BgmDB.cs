/*
 * Inspector-edited map from string ids to music assets, which AudioService reads. It has no
 * default keys, so PopulateDefault adds nothing, and keys match by ordinal string equality.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Obbera.TelbeDex.Utils.Extensions;
using Obbera.TelbeDex.Data.Mapping;

namespace Obbera.TelbeDex.Services.Audio.Bgm
{
	[CreateAssetMenu(menuName = "Obbera/Configs/BgmDB")]
	public class BgmDB : MapAsset<string, BackgroundMusicAsset, BgmDB.Entry>
	{
		protected override IEnumerable<string> DefaultKeys => new string[] {	};

		protected override Entry BuildEntryFor(string key)
		{
			return new Entry(key);
		}

		protected override bool IsEqual(string k1, string k2)
		{
			return k1 == k2;
		}

		/// <summary>
		/// Concrete entry type for the list; the key-only constructor used by BuildEntryFor leaves
		/// the asset empty.
		/// </summary>
		[System.Serializable]
		public class Entry : MapAssetEntry<string, BackgroundMusicAsset>
		{
			public Entry()
			{
			}

			public Entry(string key) : base(key)
			{
			}
		}
	}
}
