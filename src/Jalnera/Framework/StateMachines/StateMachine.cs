using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;

namespace Jalnera.Framework.StateMachines
{
    /// <summary>
    /// A state machine over its StateInfos. A change leaves the current state (DeinitState), enters
    /// the new one (InitState, then the sub-state set to come with it) and tells OnFSMChanged. It
    /// happens at once with IsApplyFastChange, else on the next frame. A state that is not valid, or
    /// not known, is not entered.
    /// </summary>
    public abstract class StateMachine : IStateMachine
    {
        private int mDefaultState;

        protected StateMachine(int defaultState)
        {
            mDefaultState = defaultState;
        }

        public abstract IState[] StateInfos { get; }
        public IState Current { get; private set; }
        public bool IsApplyFastChange { get; set; }
        public int SubStateWillChange { get; set; } = int.MaxValue;
        public IStateParam SubStateParam { get; set; }
        public Action<IState> OnFSMChanged { get; set; }

        /// <summary>
        /// Enters the first state: initState, or the default one.
        /// </summary>
        public virtual void Run(IStateParam param = null, int initState = int.MaxValue)
        {
            ChangeState(initState == int.MaxValue ? mDefaultState : initState, param);
        }

        public void ChangeState(int stateName, IStateParam param = null)
        {
            if (IsApplyFastChange)
                Change(stateName, param);
            else
                GameUpdater.Instance.CallLater(time => Change(stateName, param));
        }

        private void Change(int stateName, IStateParam param)
        {
            IState next = Array.Find(StateInfos, item => item.StateName == stateName);
            if (next == null || !next.IsValid)
            {
                Debug.LogWarning("warning: State " + stateName + " cannot be entered.");
                return;
            }
            if (next != Current)
            {
                Current?.DeinitState();
                Current = next;
                next.InitState(param);
            }
            if (SubStateWillChange != int.MaxValue)
            {
                next.ChangeSubState(SubStateWillChange, SubStateParam);
                SubStateWillChange = int.MaxValue;
                SubStateParam = null;
            }
            OnFSMChanged?.Invoke(next);
        }

        public virtual void Dispose()
        {
            Current?.DeinitState();
            Current = null;
            foreach (var state in StateInfos)
                state.Dispose();
            OnFSMChanged = null;
        }
    }
}
