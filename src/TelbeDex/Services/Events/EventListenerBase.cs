/*
 * Base for objects that listen to EventService events. It remembers every id it registered so that
 * Cleanup can remove itself from each one. Subclasses supply OnTriggered.
 */
using System.Collections.Generic;

namespace Obbera.TelbeDex.Services.Events
{
    public abstract class EventListenerBase : IEventTrigger
    {
        private EventService eventService;
        private List<string> ids = new List<string>();

        public EventListenerBase() : this(ServiceManager.Get<EventService>())
        {
        }
        public EventListenerBase(EventService eventService)
        {
            this.eventService = eventService;
        }

        /// <summary>
        /// An id passed twice registers the listener twice, so it runs twice per trigger; Cleanup
        /// then removes both registrations.
        /// </summary>
        public void RegisterEvents(params string[] newIds)
        {
            this.ids.AddRange(newIds);
            foreach (var id in newIds)
            {
                eventService.AddListener(id, this);
            }
        }

        public abstract void OnTriggered();

        public void Cleanup()
        {
            foreach (var id in ids)
            {
                this.eventService.RemoveListener(id, this);
            }
            ids.Clear();
        }
    }
}
