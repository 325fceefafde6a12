/*
 * Picks one of several values according to which flag conditions hold, and keeps it in
 * ActiveValue, reporting each change through ValueChanged. Each option gets its own FlagListener,
 * and both of its callbacks rerun UpdateValue. UpdateValue takes the first option, in array order,
 * whose listener is raised, or the default when none is.
 */
using System;
using System.Linq;
using Obbera.TelbeDex.Services.Flags.Internal;

namespace Obbera.TelbeDex.Services.Flags.FlagListeners
{
    public class SelectByFlags<T>
    {
        public delegate void ChangeFunction(T previous, T current);

        private T activeValue;
        private readonly T defaultValue;
        private readonly Entry[] entries;

        /// <summary>
        /// flags and invertedFlags need an entry for each option index; an inner array may be null,
        /// which FlagListener treats as empty.
        /// </summary>
        public SelectByFlags(T[] options, string[][] flags, string[][] invertedFlags, T defaultValue = default(T))
        {
            this.defaultValue = defaultValue;

            // Listeners start at once but don't fire, so UpdateValue cannot run before entries is
            // assigned.
            entries = options.Select((t, i) =>
                new Entry(new FlagListener(UpdateValue, UpdateValue, flags[i], invertedFlags[i]), options[i])).ToArray();

            // Sets the starting value; no handler can be subscribed yet, so this first assignment
            // notifies nobody.
            UpdateValue();
        }

        public event ChangeFunction ValueChanged;

        public T ActiveValue
        {
            get { return activeValue; }
            set
            {
                if (Equals(value, activeValue))
                {
                    return;
                }

                var previous = activeValue;
                activeValue = value;
                if (ValueChanged != null)
                {
                    ValueChanged(previous, activeValue);
                }
            }
        }

        private void UpdateValue()
        {
            // Option order is priority: with options [A, B] and both raised, A wins; if only B's
            // condition holds, B is chosen.
            var raised = entries.Where(e => e.listener.IsRaised);
            
            if (raised.Any())
            {
                ActiveValue = raised.First().value;
            }
            else
            {
                ActiveValue = defaultValue;
            }

            
        }

        public void Dispose()
        {
            foreach (var entry in entries)
            {
                entry.listener.Dispose();
            }
        }

        private class Entry
        {
            public readonly FlagListener listener;
            public readonly T value;

            public Entry(FlagListener listener, T value)
            {
                this.listener = listener;
                this.value = value;
            }
        }
    }
}
