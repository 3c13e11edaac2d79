using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
	/// <summary>
	/// Missions command.
	/// </summary>
    public class MissionsCommand : Command
    {
        /// <summary>
        /// The name.
        /// </summary>
        public override int Name
        {
            get
            {
                return 1001;
            }
        }

        /// <summary>
        /// Subs to Start Mission.
        /// </summary>
        public const int SUB_START_MISSION = 0;

        /// <summary>
        /// Subs to get the stage game configuration.
        /// </summary>
        public const int SUB_GET_STAGE_GAME_CONFIG = 1;

        /// <summary>
        /// The Mission State Machine..
        /// </summary>
        private MissionStateMachine mMissionFSM;

        /// <summary>
        /// Registration is left to Execute, so nothing listens until SUB_START_MISSION runs.
        /// </summary>
        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);
        }
		
		public override void Execute (ICommandParam param)
		{
			base.Execute (param);
			
            switch (param.SubCommand)
            {
                case SUB_START_MISSION:
                    // Each SUB_START_MISSION adds a handler again; calling it twice before 2004
                    // fires registers it twice.
                    mNoticeManager.Register(2004,
                        OnMissionFSMRun);
                    break;
                case SUB_GET_STAGE_GAME_CONFIG:
                    DebugUtils.LogInColor("todo: Get stage game config");
                    break;
			}
		}

        /// <summary>
        /// Raises the mission F sm run event.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void OnMissionFSMRun(ref INotice param)
        {
            // Each run makes a new state machine and replaces any earlier one.
            mMissionFSM = new MissionStateMachine();
            // Unregisters inside the handler so later 2004 notices do not restart the mission.
            mNoticeManager.Unregister(2004,
                        OnMissionFSMRun);

            mMissionFSM.Run();
        }
    }
}
