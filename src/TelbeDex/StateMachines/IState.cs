namespace Obbera.TelbeDex.StateMachines
{
    /// <summary>
    /// A state of an IStateMachine over the same state and context types.
    /// </summary>
    public interface IState<TState, TContext> where TState : IState<TState, TContext>
    {
    }
}
