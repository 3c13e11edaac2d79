/*
 * Runs as the FSM entity system: on each execution it walks the components registered under "FSM"
 * and applies pending state or sub-state requests to each component's state machine. A request is
 * pending when StateName or SubStateName holds anything other than the int.MaxValue sentinel, and
 * it is reset to the sentinel once applied. OnExecute stores the current component and machine in
 * the item and FSM fields, which the two Check helpers read, so those helpers only work inside
 * that loop.
 */
using System.Collections.Generic;
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class StateMachineIOC : ContainerIOC, IEntitasSystem
    {
        #region 继承接口函数
        public override void Start()
        {
            base.Start();
            Register<MissionFSMNotice, INotice>("MissionFSMNotice", Pooling<MissionFSMNotice>.Instance);
        }

        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mFSMs, true, false);
        }

        public override void Finish()
        {
            base.Finish();
            // Hands this system to FinessECS; OnExecute does nothing while IsActive is false.
            FinessECS.Active(this);
        }
        #endregion

        #region 状态切换
        List<IEntitasComponent> mFSMs;
        FSMComponent item;
        IStateMachine FSM;
        IStateParam stateParam, subStateParam;

        void CheckFSMSubStateChange()
        {
            FSM.Current.ChangeSubState(item.SubStateName, item.SubStateParam);
            item.SubStateName = int.MaxValue;
            item.SubStateParam = null;
        }

        void CheckFSMStateChange(ref int state, ref int subState)
        {
            state = item.StateName;
            stateParam = item.StateParam;
            subState = item.SubStateName;
            subStateParam = item.SubStateParam;
            // The requests are reset to the sentinel before ChangeState runs, so each request is
            // applied once, and any new request posted during ChangeState survives for the next
            // pass.
            item.StateName = int.MaxValue;
            item.SubStateName = int.MaxValue;
            item.StateParam = null;
            item.SubStateParam = null;
            if (item.OnFSMChanged != null)
            {
                // Removing before adding keeps the handler subscribed exactly once when the same
                // request repeats.
                FSM.OnFSMChanged -= item.OnFSMChanged;
                FSM.OnFSMChanged += item.OnFSMChanged;
            }
            // The sub-state is staged before ChangeState. For example, StateName 3 with
            // SubStateName left at int.MaxValue stages int.MaxValue and then calls ChangeState(3,
            // stateParam).
            FSM.SubStateWillChange = subState;
            FSM.SubStateParam = subStateParam;
            FSM.ChangeState(state, stateParam);
        }

		public void OnExecute(ref IEntitasSystem system, int time)
		{
			if(IsActive)
			{
				if (IsChanged) 
				{
					// The component list is fetched again only when IsChanged is set; otherwise
					// the list cached on an earlier pass is reused.
					mFSMs = FinessECS.GetComponents("FSM");
				}

				if(mFSMs != null && mFSMs.Count > 0)
				{
					var count = mFSMs.Count;
					int state = -1, subState = -1;

					for(int i = 0; i < count; i++)
					{
						item = mFSMs[i] as FSMComponent;

						if(item.FSM != null)
						{
							FSM = item.FSM;

							if (item.StateName != int.MaxValue)
							{
								CheckFSMStateChange(ref state, ref subState);
                            }
							else if(FSM.Current != null && item.SubStateName != int.MaxValue)
							{
                                CheckFSMSubStateChange();
							}
						} 
					}
				}
			}
		}

        public string EntitasSystemName
        {
            get 
            {
                return "FSMSystem";
            }
        }

		public bool IsActive 
		{
            get; set; 
		}

		public bool IsChanged
		{
            get; set; 
		}

        #endregion
    }
}
