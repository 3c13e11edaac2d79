namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// One state of a state machine, known by its number (StateName).
    /// </summary>
    public interface IState : IDispose
    {
        int StateName { get; }
        /// <summary>
        /// A state that is not valid cannot be entered.
        /// </summary>
        bool IsValid { get; }
        void InitState(IStateParam param = null);
        void DeinitState();
        void ChangeSubState(int subStateName, IStateParam param = null);
    }
}
