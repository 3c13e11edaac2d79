/*
 * Opens the little o home page as a state whose IsValid always returns false. When no UI agent is
 * held, InitState loads the home page UI asset bundle through a SimpleLoader. Otherwise it goes
 * straight to OnStateAssetLoaded, which asks ViewLoader to check for updates and open the
 * LittleOHomePage view. DeinitState marks any held agent for release and drops the reference.
 */
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;
using UnityEngine.Events;

namespace Jalnera.Game
{
	/// <summary>
	/// little o 首页的状态
	/// </summary>
	public class ApplicationLittleOHomeState : FState
	{
		private IUIAgent mUIAgent;
		public override bool IsValid => false;

		public ApplicationLittleOHomeState() : base((int)EnumApplicationState.LittleOHomePage)
		{
		}

		public override void InitState(IStateParam param = null)
		{
			base.InitState(param);
			CheckView();
		}

		public override void DeinitState()
		{
			base.DeinitState();

			if (mUIAgent != null)
			{
				mUIAgent.WillRelease = true;
				mUIAgent.Vaild = true;
				mUIAgent = null;
			}
		}

		private void CheckView()
		{
			if (mUIAgent == null)
			{
				// A single resource item for the home page bundle; the view opens from the
				// completion callback, not here.
				SimpleLoader.GetSimpleLoaderWithResItems(new SimpleLoaderResItem[]
				{
					new SimpleLoaderResItem(1, Consts.GetUIABName("ui_littleo_home_page", true), "", false)
				}, OnStateAssetLoaded, true, true);
			} else
			{
				OnStateAssetLoaded(null);
			}
		}

		private void OnStateAssetLoaded(SimpleLoader loader)
		{
            // Also runs with a null loader on the agent path, so the loader argument is not used.
            ViewLoader.CheckUpdateAndOpenView("ui_littleo_home_page", "LittleOHomePage", null, true, null);

		}
	}
}
