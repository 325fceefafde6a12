namespace Obbera.TelbeDex.Services.Events
{
    /// <summary>
    /// Receives the events it is registered to in the EventService.
    /// </summary>
    public interface IEventTrigger
    {
        void OnTriggered();
    }
}
