/*
 * Service that owns one RuntimeEvent per configured event id, built in OnSpawned. It routes firing
 * and listener changes to the matching event by id.
 */
using Obbera.TelbeDex.Utils;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Obbera.TelbeDex.Services.Events
{
    public class EventService : Service
    {
        [SerializeField] private EventConfigs configs;

        private Dictionary<string, RuntimeEvent> events;

        [SerializeField] RuntimeEvent[] debugEvents;

        protected override void OnSpawned()
        {
            // ToDictionary throws on duplicate ids in the configs. debugEvents copies the events
            // into a serialized array so they can be inspected.
            this.events = configs.AllEventsDefinitions.ToDictionary(def => def.id, def => new RuntimeEvent(def));
            debugEvents = this.events.Values.ToArray();
        }

        public void OnEvent(string id)
        {
            // An id missing from the configs throws KeyNotFoundException here and in the two
            // listener methods below.
            events[id].Trigger();
        }

        public void AddListener(string id, IEventTrigger eventListener)
        {
            events[id].AddListener(eventListener);
        }

        public void RemoveListener(string id, IEventTrigger eventListener)
        {
            events[id].RemoveListener(eventListener);
        }
    }
}
