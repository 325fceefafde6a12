/*
 * Defines cooldown lengths that can be edited in the Unity inspector and measures them against the
 * local clock. CooldownDefinition holds the length as a SerializableTimeSpan and hands out a
 * CooldownTimer fixed to a given start time. The timer recomputes elapsed and remaining time from
 * DateTime.Now on every read, so it keeps no ticking state.
 */
using System;
using UnityEngine;

namespace Obbera.TelbeDex.Timers
{
    [Serializable]
    public class CooldownDefinition
    {
        [SerializeField] SerializableTimeSpan cooldownTime = new SerializableTimeSpan();

        public CooldownTimer GetTimer(DateTime start)
        {
            // Each call returns an independent timer, and the duration is read at this moment, so
            // later edits to the definition do not change an existing timer.
            return new CooldownTimer(start, cooldownTime.Value);
        }
    }

    public class CooldownTimer
    {
        DateTime start;
        TimeSpan duration;

        public CooldownTimer(DateTime start, TimeSpan duration)
        {
            this.start = start;
            this.duration = duration;
        }

        /// <summary>
        /// Remaining keeps going negative after the end, so finished is tested as at or below zero.
        /// A zero duration is finished at once.
        /// </summary>
        public bool IsFinished => Remaining.TotalSeconds <= 0;

        public TimeSpan Remaining => duration - Elapsed;

        public TimeSpan Elapsed => DateTime.Now - start;
    }

    [Serializable]
    public class SerializableTimeSpan
    {
        [SerializeField] int days, hours, minutes, seconds, milliseconds;

        public SerializableTimeSpan()
        {
        }

        public SerializableTimeSpan(TimeSpan timeSpan)
        {
            Value = timeSpan;
        }

        public SerializableTimeSpan(int days, int hours, int minutes, int seconds, int milliseconds)
        {
            this.days = days;
            this.hours = hours;
            this.minutes = minutes;
            this.seconds = seconds;
            this.milliseconds = milliseconds;
        }

        public TimeSpan Value
        {
            // The TimeSpan constructor normalizes out-of-range parts, so minutes set to 90 read
            // back as 1 hour 30 minutes.
            get => new TimeSpan(days, hours, minutes, seconds, milliseconds);
            // Splitting keeps whole milliseconds only; ticks below a millisecond are dropped. A
            // negative span stores every part as negative and recombines to the same value.
            set
            {
                days = value.Days;
                hours = value.Hours;
                minutes = value.Minutes;
                seconds = value.Seconds;
                milliseconds = value.Milliseconds;
            }
        }

        public static SerializableTimeSpan TimeSince(DateTime dateTime)
        {
            // Local time elapsed since dateTime, negative if dateTime lies in the future.
            var delta = DateTime.Now - dateTime;
            return new SerializableTimeSpan(delta);
        }
    }
}
