namespace Jalnera.Game
{
    /// <summary>
    /// The app's state machine component ("appFSM"). StateName goes to a screen directly;
    /// TransferToNextState goes there through the transition state. Both remember the screen left
    /// (TransitionFromStateName) and whether it was left through the transition (IsTransitionBack),
    /// so the way back can be taken the same way.
    /// </summary>
    public class AppFSMComponent : FSMComponent
    {
        private const int TRANSITION = (int)EnumApplicationState.Transition;
        private int mTransferToNextState = int.MaxValue;

        public int TransitionFromStateName { get; private set; } = int.MaxValue;
        public bool IsTransitionBack { get; private set; }

        public override int StateName
        {
            get { return base.StateName; }
            set
            {
                int current = FSM?.Current != null ? FSM.Current.StateName : int.MaxValue;
                if (value != int.MaxValue && current != TRANSITION)
                {
                    TransitionFromStateName = current;
                    IsTransitionBack = false;
                }
                base.StateName = value;
            }
        }

        public int TransferToNextState
        {
            get { return mTransferToNextState; }
            set
            {
                StateName = TRANSITION;
                IsTransitionBack = true;
                mTransferToNextState = value;
            }
        }
    }
}
