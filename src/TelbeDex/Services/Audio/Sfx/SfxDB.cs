/*
 * Inspector-edited map from string ids to sound effect assets, which AudioService reads. It has no
 * default keys, so PopulateDefault adds nothing, and keys match by ordinal string equality.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Obbera.TelbeDex.Data.Mapping;

namespace Obbera.TelbeDex.Services.Audio.Sfx
{
	[CreateAssetMenu(menuName = "Obbera/Configs/SfxDB")]
	public class SfxDB : MapAsset<string, SoundEffectAsset, SfxDB.Entry>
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
		public class Entry : MapAssetEntry<string, SoundEffectAsset>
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
