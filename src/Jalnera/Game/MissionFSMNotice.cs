using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// Asks the app's state machine for a state (Value) with its param.
    /// </summary>
    public class MissionFSMNotice : CommonValueNotice<int>
    {
        public IStateParam FSMStateParam;

        protected override void Purge()
        {
            base.Purge();
            FSMStateParam = null;
        }
    }
}
