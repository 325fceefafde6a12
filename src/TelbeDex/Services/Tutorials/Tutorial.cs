/*
 * Defines a parameterless void callback delegate and five tutorial state values.
 */
using Obbera.TelbeDex.Utils.Extensions;

namespace Obbera.TelbeDex.Services.Tutorials
{
    public delegate void TutorialCallback();

    public enum TutorialState { Idle, Enqueued, Running, Done, Canceled }
}
