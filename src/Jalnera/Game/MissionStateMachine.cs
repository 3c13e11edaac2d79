using Jalnera.Framework.Interfaces;
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.StateMachines.States;

namespace Jalnera.Game
{
    /// <summary>
    /// The state machine of a lesson's missions; it starts in the mission's first state.
    /// </summary>
    public class MissionStateMachine : StateMachine
    {
        public const int MISSION_START = 0;

        private IState[] mStates;

        public MissionStateMachine() : base(MISSION_START)
        {
        }

        public override IState[] StateInfos
        {
            get { return mStates ?? (mStates = new IState[] { new FState(MISSION_START) }); }
        }
    }
}
