using System;
using UnityEngine;

namespace Obbera.TelbeDex.Timers
{
    /// <summary>
    /// DateTime does not serialize, so its ticks are stored instead.
    /// </summary>
    [Serializable]
    public class SerializableDateTime
    {
        [SerializeField] long ticks;

        public SerializableDateTime()
        {
        }

        public SerializableDateTime(DateTime dateTime)
        {
            Value = dateTime;
        }

        public DateTime Value
        {
            get => new DateTime(ticks);
            set => ticks = value.Ticks;
        }
    }
}
