/*
 * Asset that maps canvas ids to LayeredCanvasSetup entries through MapAsset, with DefaultCanvasID
 * among its default keys.
 */
using System;
using System.Collections.Generic;
using Obbera.TelbeDex.Data.Mapping;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Layering
{
    [CreateAssetMenu(menuName = "Kestrel/Configs/UILayering")]
    public class LayeringConfigsAsset : MapAsset<string, LayeredCanvasSetup, LayeringConfigsAsset.Entry>
    {
        /// <summary>
        /// LayeringService uses this id for the canvas chosen when none is named.
        /// </summary>
        public string DefaultCanvasID;

        protected override IEnumerable<string> DefaultKeys => new List<string> {DefaultCanvasID};

        protected override Entry BuildEntryFor(string key)
        {
            return new Entry(key);
        }

        /// <summary>
        /// Keys compare by plain string equality, so ids are case-sensitive.
        /// </summary>
        protected override bool IsEqual(string k1, string k2) => k1 == k2;



        [Serializable]
        public class Entry : MapAssetEntry<string, LayeredCanvasSetup>
        {
            public Entry(string key) : base(key)
            {
            }

            public Entry()
            {
            }
        }
    }
}
