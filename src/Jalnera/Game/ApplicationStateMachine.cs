/*
 * Game-level state machine that builds its states once and switches between them on
 * MissionFSMChangeStateById notices. Run turns on fast changes and subscribes before starting the
 * base machine, and Dispose unsubscribes. A MissionFSMNotice passes both its value and its state
 * param to ChangeState, while any other notice is read as an int value with no param. The machine
 * itself sends notices with int.MaxValue as the first argument.
 */
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Game;

namespace Jalnera.Game
{
	/// <summary>
	/// 游戏层面状态
	/// </summary>
	public class ApplicationStateMachine : StateMachine, INoticeSender
	{
		private IState[] mStateInfos;

		public ApplicationStateMachine() : base(0)
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			((int)ALLNotice.MissionFSMChangeStateById).RemoveNotice(OnChangeFSMState);
		}

		public override void Run(IStateParam param = null, int initState = int.MaxValue)
		{
			IsApplyFastChange = true;
			((int)ALLNotice.MissionFSMChangeStateById).AddNotice(OnChangeFSMState);
			// The subscription is made before base.Run starts the first state.
			base.Run(param, initState);
		}

		private void OnChangeFSMState(ref INotice param)
		{
			// Notices that fail CheckSender for this machine are ignored.
			if (!param.CheckSender(this)) return;
			int state;
			if (param is MissionFSMNotice)
			{
				var notice = param as MissionFSMNotice;
				state = notice.Value;
				ChangeState(state, notice.FSMStateParam);
				return;
			}
			// Any notice that is not a MissionFSMNotice must be a CommonValueNotice<int> for its
			// value to be read.
			state = (param as CommonValueNotice<int>).Value;
			ChangeState(state, null);
		}

		public void SendNotice(INotice notice)
		{
			notice.Send(int.MaxValue, false);
		}

		public override IState[] StateInfos
		{
			get
			{
				// Built on first access and cached, so every read returns the same state
				// instances; the Undefined state is a bare FState.
				if (mStateInfos == null)
				{
					mStateInfos = new IState[]
					{
						new FState((int)EnumApplicationState.Undefined),
						new ApplicationMainestState(),
						new ApplicationStudyingState(),
						new ApplicationWordsCardState(),
						new ApplicationChildrenSongState(),
						new ApplicationPictureBookState(),
						new ApplicationParentsCenterState(),
						new ApplicationLittleOHomeState(),
						new ApplicationTransitionState(),
					};
				}
				return mStateInfos;
			}
		}
	}
}
