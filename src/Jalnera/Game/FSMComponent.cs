using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// An entity's state machine and the change asked of it: the FSM system applies StateName (or a
    /// sub-state alone) on its next run. int.MaxValue means nothing asked.
    /// </summary>
    public class FSMComponent : MonoBehaviour, IEntitasComponent
    {
        public IStateMachine FSM { get; set; }
        public virtual int StateName { get; set; } = int.MaxValue;
        public IStateParam StateParam { get; set; }
        public int SubStateName { get; set; } = int.MaxValue;
        public IStateParam SubStateParam { get; set; }
        public Action<IState> OnFSMChanged { get; set; }

        #region IEntitasComponent
        public GameObject Entitas { get; private set; }
        public string EntitasComponentName => "FSM";
        public string SearchName { get; set; }

        public void SetEntitas(GameObject target)
        {
            Entitas = target;
        }

        public void Dispose()
        {
            Utils.Reclaim(FSM);
            FSM = null;
            OnFSMChanged = null;
        }
        #endregion
    }
}
