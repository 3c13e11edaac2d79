using System;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// A state machine: the current state, the change to another, the sub-state the next state enters
    /// with, and the handler told of each change.
    /// </summary>
    public interface IStateMachine : IDispose
    {
        IState Current { get; }
        int SubStateWillChange { get; set; }
        IStateParam SubStateParam { get; set; }
        Action<IState> OnFSMChanged { get; set; }
        void ChangeState(int stateName, IStateParam param = null);
    }
}
