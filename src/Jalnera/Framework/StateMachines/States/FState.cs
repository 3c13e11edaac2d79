/*
 * Records what StateMachine hands a state: the param given to InitState and the name given to
 * ChangeSubState. DeinitState clears both, so a state that is left and entered again starts
 * without them.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.StateMachines.States
{
    /// <summary>
    /// The plain state: it keeps the param it was entered with and its sub-state.
    /// </summary>
    public class FState : IState
    {
        public FState(int stateName)
        {
            StateName = stateName;
        }

        public int StateName { get; private set; }
        /// <summary>
        /// int.MaxValue means no sub-state, the same mark StateMachine uses for SubStateWillChange.
        /// </summary>
        public int SubStateName { get; private set; } = int.MaxValue;
        public IStateParam StateParam { get; private set; }

        public virtual bool IsValid => true;

        public virtual void InitState(IStateParam param = null)
        {
            StateParam = param;
        }

        public virtual void DeinitState()
        {
            StateParam = null;
            SubStateName = int.MaxValue;
        }

        public virtual void ChangeSubState(int subStateName, IStateParam param = null)
        {
            SubStateName = subStateName;
        }

        public virtual void Dispose()
        {
        }
    }
}
