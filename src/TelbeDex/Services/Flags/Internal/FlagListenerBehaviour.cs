/*
 * Base for components that react to a flag condition by running OnRaised or OnLowered, optionally
 * after a delay. Start applies the current state at once, without delay. Later changes arrive
 * through the FlagListener and go through DoRaise or DoLower, where a new change cancels any
 * delayed call still pending.
 */
using System;
using Obbera.TelbeDex.Utils.Extensions;
using NaughtyAttributes;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.Internal
{
    public abstract class FlagListenerBehaviour: MonoBehaviour
    {
        
        [SerializeField] private string[] flagIds;
        [SerializeField] private string[] invertedFlagIds;

        private FlagListener flagListener;

        [Header("Delays")]
        [SerializeField] private float raiseDelay;
        [SerializeField] private float lowerDelay;

        private Coroutine currentCoroutine;

        void Start()
        {
            Init();
            
            flagListener = new FlagListener(DoRaise, DoLower, flagIds, invertedFlagIds);
            
            if(flagListener.IsRaised)
                OnRaised();
            else
                OnLowered();
        }

        private void DoRaise()
        {
            // Example: with lowerDelay 0.5, the condition returns 0.2 s after dropping; the
            // pending OnLowered is stopped, and with raiseDelay 0 OnRaised runs at once.
            CancelCoroutine();
            if (raiseDelay <= 0)
            {
                OnRaised();
            }
            else
            {
                currentCoroutine = this.WaitThenDo(raiseDelay, OnRaised);
            }
        }

        private void DoLower()
        {
            CancelCoroutine();
            if (lowerDelay <= 0)
            {
                OnLowered();
            }
            else
            {
                currentCoroutine = this.WaitThenDo(lowerDelay, OnLowered);
            }
        }

        private void CancelCoroutine()
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }
        }

        void OnDestroy()
        {
            // flagListener is only created in Start, so it may still be null here.
            flagListener?.Dispose();
            Cleanup();
        }

        public virtual void Cleanup()
        {
        }

        protected virtual void Init()
        {
        }

        [Button("Force Lower!")]
        protected abstract void OnLowered();

        [Button("Force Raise!")]
        protected abstract void OnRaised();

        [Button("Log Status")]
        public virtual void LogStatus()
        {
            flagListener.LogStatus();
        }
    }
}
