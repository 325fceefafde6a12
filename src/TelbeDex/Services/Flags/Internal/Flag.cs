/*
 * Tracks one flag: it is raised while at least one key holds it, and it notifies listeners only
 * when that overall state flips. Normal listeners get the same event as the flag and inverted
 * listeners get the opposite, so a lowered flag can count as a met condition.
 */
using System;
using System.Collections.Generic;
using Obbera.TelbeDex.Utils;
using UnityEngine;


namespace Obbera.TelbeDex.Services.Flags.Internal
{
    public class Flag
    {
        private LockableList<FlagListener> listeners = new LockableList<FlagListener>(new List<FlagListener>());
        private LockableList<FlagListener> invertedListeners = new LockableList<FlagListener>(new List<FlagListener>());
        
        /// <summary>
        /// A set, so a key that raises twice needs only one lowering, and lowering by a key that
        /// never held the flag changes nothing.
        /// </summary>
        private readonly HashSet<object> objectsHoldingFlag = new HashSet<object>();
        
        private bool HasObjectWithFlagRaised  =>
            objectsHoldingFlag.Count > 0;

        public bool IsRaised { get; private set; }

        public void AddListener(FlagListener listener, bool invert)
        {
            
            if (!invert)
                listeners.Add(listener);
            else
                invertedListeners.Add(listener);
        }

        public void RemoveListener(FlagListener listener)
        {
            listeners.Remove(listener);
            invertedListeners.Remove(listener);
        }
        
        public void OnFlagHeldBy(object key)
        {
            objectsHoldingFlag.Add(key);
            UpdateState();
        }

        public void OnFlagNotHeldBy(object key)
        {
            objectsHoldingFlag.Remove(key);
            UpdateState();
        }
        
        private void UpdateState()
        {

            var wasRaised = IsRaised;
            // Example: keys A and B hold the flag; A lowering leaves one holder and no event, then
            // B lowering leaves none and OnLowered runs.
            IsRaised = HasObjectWithFlagRaised;

            if (wasRaised == false && IsRaised)
            {
                OnRaised();
            }else if (wasRaised && IsRaised == false)
            {
                OnLowered();
            }
        }

        private void OnLowered()
        {
            // Both lists stay locked through the loops; callbacks may remove listeners meanwhile,
            // as the self-disposing waits in FlagService do.
            listeners.Lock(); invertedListeners.Lock();
            
            foreach (var listener in listeners.GetEnumerable())
            {
                listener.OnLowered(this);
            }

            foreach (var listener in invertedListeners.GetEnumerable())
            {
                listener.OnRaised(this);
            }
            
            listeners.Unlock(); invertedListeners.Unlock();
        }


        private void OnRaised()
        {
            listeners.Lock(); invertedListeners.Lock();
            
            foreach (var listener in listeners.GetEnumerable())
            {
                listener.OnRaised(this);
            }
            
            foreach (var listener in invertedListeners.GetEnumerable())
            {
                listener.OnLowered(this);
            }
            
            listeners.Unlock(); invertedListeners.Unlock();
        } 
    }
}
