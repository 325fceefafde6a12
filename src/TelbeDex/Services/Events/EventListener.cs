/*
 * Event listener that runs a stored Action whenever one of its registered events fires.
 * CreateAndRegister builds one, using either the EventService from ServiceManager or a given one,
 * and registers it for every id passed.
 */
using System;

namespace Obbera.TelbeDex.Services.Events
{
    public class EventListener : EventListenerBase
    {
        Action callback;
        public EventListener(Action callback) : base()
        {
            this.callback = callback;
        }
        public EventListener(Action callback, EventService eventService) : base(eventService)
        {
            this.callback = callback;
        }

        public override void OnTriggered()
        {
            this.callback.Invoke();
        }

        /// <summary>
        /// Keep the returned listener so you can call Cleanup on it later, because Cleanup is what
        /// unregisters it from those ids.
        /// </summary>
        public static EventListener CreateAndRegister(Action callback, params string[] ids)
            => CreateAndRegister(callback, ServiceManager.Get<EventService>(), ids);

            public static EventListener CreateAndRegister(Action callback, EventService service, params string[] ids)
        {
            var listener = new EventListener(callback, service);
            listener.RegisterEvents(ids);
            return listener;
        }
    }
}
