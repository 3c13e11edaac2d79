using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.StateMachines.States;
using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// A screen's state: entering it opens the screen's view through its UI agent (its bundle is
    /// loaded first); leaving it releases the view and unloads the bundle, unless the screen stays
    /// under the screens opened from it (isKeepView).
    /// </summary>
    public class ApplicationViewState : FState
    {
        private string mViewName;
        private string mABName;
        private IUIAgent mUIAgent;
        private bool mIsKeepView;

        public ApplicationViewState(int stateName, string viewName, string abKey, bool isKeepView = false) : base(stateName)
        {
            mIsKeepView = isKeepView;
            mViewName = viewName;
            mABName = Consts.GetUIABName(abKey, true);
        }

        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            mUIAgent = FinessECS.GetUIAgent<PartsUIAgent>(mViewName, "UISystem");
            mUIAgent.ABName = mABName;
            mUIAgent.ABUnloads = new List<string> { mABName };
            mUIAgent.IsOpen = true;
            mUIAgent.Vaild = true;
        }

        public override void DeinitState()
        {
            base.DeinitState();
            if (mUIAgent != null && !mIsKeepView)
            {
                mUIAgent.WillRelease = true;
                mUIAgent.Vaild = true;
                mUIAgent = null;
            }
        }
    }
}
