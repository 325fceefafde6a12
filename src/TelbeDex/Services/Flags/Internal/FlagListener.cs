/*
 * Combines several flags into one condition that is met while any listed flag is raised or any
 * inverted flag is lowered. raisedFlags counts how many of those terms hold. Start seeds that
 * count from FlagService and registers with each Flag, which then calls OnRaised or OnLowered on
 * every flip. The raised callback fires when the count goes from 0 to 1, and the lowered callback
 * fires when it returns to 0.
 */
using System;
using System.Text;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Flags.Internal
{
    public class FlagListener
    {
        private readonly Action raisedCallback;
        private readonly Action loweredCallback;

        private readonly string[] flagIDs;
        private readonly string[] flagIDsInverted;

        private readonly FlagService flagService;

        /// <summary>
        /// Example: flags [a, b] with both raised gives 2; a lowering gives 1 and no callback, then
        /// b lowering gives 0 and the lowered callback.
        /// </summary>
        private int raisedFlags;
        private bool started;

        /// <summary>
        /// With autoStart false, the caller must call Start before the listener counts or reacts to
        /// anything.
        /// </summary>
        public FlagListener(Action raisedCallback, Action loweredCallback, string[] flagIds,
            string[] invertedFlagIds = null, bool autoStart = true, bool autoFire = false)
        {
            this.raisedCallback = raisedCallback;
            this.loweredCallback = loweredCallback;
            flagIDs = flagIds ?? new string[0];
            flagIDsInverted = invertedFlagIds ?? new string[0];
            flagService = ServiceManager.Get<FlagService>();
            if (autoStart)
            {
                Start(autoFire);
            }
        }

        public bool IsRaised => raisedFlags > 0;

        public void Start(bool autoFire)
        {
            started = true;
            foreach (var flagId in flagIDs)
            {
                flagService.AddListener(flagId, this);

                if (flagService.IsRaised(flagId))
                {
                    raisedFlags++;
                }
            }

            foreach (var invertedFlagId in flagIDsInverted)
            {
                flagService.AddListener(invertedFlagId, this, true);

                if (flagService.IsRaised(invertedFlagId) == false)
                {
                    raisedFlags++;
                }
            }

            // autoFire reports the current state once, through the matching callback, instead of
            // waiting for a change.
            if (autoFire)
            {
                if (IsRaised)
                {
                    DoRaise();
                }
                else
                {
                    DoLower();
                }
            }
        }

        /// <summary>
        /// Unregisters from every flag but leaves the count as it was, so IsRaised keeps its last
        /// value.
        /// </summary>
        public void Dispose()
        {
            foreach (var flagId in flagIDs)
            {
                flagService.RemoveListener(flagId, this);
            }

            foreach (var invertedFlagId in flagIDsInverted)
            {
                flagService.RemoveListener(invertedFlagId, this);
            }
        }

        public void OnLowered(Flag flag)
        {
            raisedFlags--;
            if (raisedFlags == 0)
            {
                DoLower();
            }
        }

        public void OnRaised(Flag flag)
        {
            raisedFlags++;
            if (raisedFlags == 1)
            {
                DoRaise();
            }
        }

        private void DoRaise()
        {
            raisedCallback?.Invoke();
        }

        private void DoLower()
        {
            loweredCallback?.Invoke();
        }

        public void LogStatus()
        {
            var sb = new StringBuilder();
            sb.Append("Normal Flags\n");
            foreach(var id in flagIDs)
            {
                sb.AppendFormat("{0}, <color={2}>{1}</color>\n", id, flagService.IsRaised(id) ? "Raised" : "Lowered",
                    flagService.IsRaised(id) ? "green" : "red");
            }

            sb.Append("Inverted Flags\n");
            foreach(var id in flagIDsInverted)
            {
                // For inverted flags a raised flag is shown red, since it does not count toward
                // this listener.
                sb.AppendFormat("{0}, <color={2}>{1}</color>\n", id, flagService.IsRaised(id) ? "Raised" : "Lowered",
                    flagService.IsRaised(id) ? "red" : "green");
            }
            
            
            Debug.Log(sb.ToString());
        }
    }
}
