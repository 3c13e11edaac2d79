/*
 * Singleton that holds one callback while game logic runs, calls it when a
 * NOTICE_CONTINUE_GAME_FROM_TIMELINE notice arrives, and then clears it. While a callback is
 * pending, further BreakGameAndBackToTimeline calls are ignored.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.AppointerIOC.Attributes;

namespace Jalnera.Game
{
	/// <summary>
	/// 剧情管理器
	/// </summary>
	public class ScenarioManager : Singletons<ScenarioManager>
	{
		private System.Action mContinuePlayable;
		
		public void BreakGameAndBackToTimeline(System.Action callback)
		{
			if (mContinuePlayable != null) return;
			mContinuePlayable = callback;
			// Registers OnContinueTimeline, whose attribute names the notice it handles.
			IOCExtensions.AddNotices(OnContinueTimeline);
		}

		[RegisterNotification(ScenarioConsts.NOTICE_CONTINUE_GAME_FROM_TIMELINE, true, 4, false)]
		private void OnContinueTimeline(ref Framework.Interfaces.INotice param)
		{
			if (mContinuePlayable != null) mContinuePlayable();
			// Cleared after the call so a later break can store a new callback.
			mContinuePlayable = null;
		}
	}
}
