/*
 * Generic state machine contract; TState must implement IState with the same TState and TContext.
 */
namespace Obbera.TelbeDex.StateMachines
{
    public interface IStateMachine<TState, TContext> where TState : IState<TState, TContext>
    {
        void ChangeStateTo(TState state);
    }
}
