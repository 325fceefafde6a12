/*
 * Keeps named flags, created on first use, that any number of objects can hold raised, and
 * connects FlagListeners to them. Raisers pass themselves as the key, and a Flag notifies its
 * listeners only when its overall state flips. The WaitUntil methods build one-off listeners that
 * dispose themselves once the condition is met. They react either at once on the state change or
 * by polling in a coroutine each frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obbera.TelbeDex.Services.Flags.Internal;
using Obbera.TelbeDex.Utils.Extensions;
using NaughtyAttributes;
using UnityEngine;
using Object = System.Object;

namespace Obbera.TelbeDex.Services.Flags
{
    public class FlagService : Service
    {
        
        private Dictionary<string, Flag> flags;
        
        /// <summary>
        /// Every other member reads flags, so the service must be spawned before it is used.
        /// </summary>
        protected override void OnSpawned()
        {
            flags = new Dictionary<string, Flag>();
        }
        
        public void SetFlagToRaisedBy(string flagId, Object key)
        {
            GetOrCreateFlag(flagId).OnFlagHeldBy(key);
        }

        public void SetFlagToLoweredBy(string flagId, Object key)
        {
            GetOrCreateFlag(flagId).OnFlagNotHeldBy(key);
        }
        
        public bool IsRaised(string flagId)
        {
            // Unlike the other lookups, this does not create a flag; an unknown id reads as
            // lowered.
            return flags.TryGetValue(flagId, out var flag)? flag.IsRaised: false;
        }
        
        public void AddListener(string flagId, FlagListener listener, bool invert = false)
        {
            GetOrCreateFlag(flagId).AddListener(listener, invert);
        }
        
        public void RemoveListener(string flagId, FlagListener listener)
        {
            GetOrCreateFlag(flagId).RemoveListener(listener);
        }

        private Flag GetOrCreateFlag(string flagId)
        {
            if (!flags.ContainsKey(flagId))
            {
                flags.Add(flagId, new Flag());
            }

            return flags[flagId];
        }

        [Button]
        public void PrintStates()
        {
            var sb = new StringBuilder();
            
            foreach (var f in flags)
            {
                sb.AppendFormat("Flag ({0}): {1}".ColoredSingleLine(f.Value.IsRaised? Color.red: Color.gray), f.Key, f.Value.IsRaised);
                sb.Append("\n");
            }
            
            Debug.Log(sb.ToString());
        }


        public void WaitUntilIsRaised(string[] flagIds, Action callback)
        {
            FlagListener listener = null;
            
            // The lambda reads listener, which is assigned before Start runs, so it can dispose
            // itself from inside the callback.
            listener = new FlagListener(() =>
            {
                listener.Dispose();
                callback.Invoke();
            }, null, flagIds, null, false);
            
            // autoFire makes an already met condition call back at once; otherwise the lowered
            // callback is null and the wait lasts until any of the flags rises.
            listener.Start(true);
        }

        public void WaitUntilIsLowered(string[] flagIds, Action callback)
        {
            FlagListener listener = null;
            
            listener = new FlagListener(null, () =>
            {
                listener.Dispose();
                callback.Invoke();
            }, flagIds, null, false);
            
            listener.Start(true);
        }

        public void WaitUntilIsRaisedNonInstant(string[] flagIds, Action callback)
        {
            StartCoroutine(WaitUntilIsRaisedNonInstantCoroutine(flagIds, callback));
        }

        public void WaitUntilIsLoweredNonInstant(string[] flagIds, Action callback)
        {
            // Passing invert makes the coroutine wait until none of the flags is raised.
            StartCoroutine(WaitUntilIsRaisedNonInstantCoroutine(flagIds, callback, true));
        }
        
        public static IEnumerator WaitUntilIsRaisedNonInstantCoroutine(string[] flagIds, Action callback, bool invert = false)
        {
            var listener = new FlagListener(null, null, flagIds, null, autoStart: true);
            // Waiting one frame first means the callback never runs in the same frame as the call,
            // even if the condition already holds.
            yield return null; 
            
            yield return new WaitUntil(()=> invert? !listener.IsRaised: listener.IsRaised);
            
            listener.Dispose();
            callback.Invoke();
        } 
    }
}
