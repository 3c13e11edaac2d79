using Jalnera.Framework.Interfaces;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The way between two screens (AppFSMComponent.TransferToNextState): it asks for the next screen
    /// at once; a screen that waits for its loading (ITransableWaitLoadingState) is told the middle of
    /// the transition when entered, shows its content once its loading is done, and is told the end.
    /// </summary>
    public class ApplicationTransitionState : FState
    {
        private AppFSMComponent mAppFSM;
        private int mNextState;
        private bool mIsMid;

        public ApplicationTransitionState() : base((int)EnumApplicationState.Transition)
        {
        }

        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            mAppFSM = FinessECS.SearchComponent<AppFSMComponent>("appFSM");
            mNextState = mAppFSM.TransferToNextState;
            mIsMid = false;
            mAppFSM.StateName = mNextState;
            mAppFSM.StateParam = param;
            GameUpdater.Instance.Add(WaitForNextState);
        }

        private void WaitForNextState(int time)
        {
            IState current = mAppFSM.FSM.Current;
            // Still here once the machine took the request: the next state was refused.
            if (current == this && mAppFSM.StateName != int.MaxValue)
                return;
            INotice notice = null;
            if (current != null && current.StateName == mNextState && current is ITransableWaitLoadingState state)
            {
                if (!mIsMid)
                {
                    mIsMid = true;
                    state.OnTransitionMid(ref notice);
                }
                if (state.IsWaitingLoading)
                    return;
                state.ShowStateContent();
                state.OnTransitionOver(ref notice);
            }
            GameUpdater.Instance.Remove(WaitForNextState);
        }
    }
}
