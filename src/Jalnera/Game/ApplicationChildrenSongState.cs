/*
 * Drives the English children's song page as a state that reports through IsWaitingLoading whether
 * it is still loading. InitState takes one of two paths from the optional ChildrenSongStateParam.
 * On a normal entry it queues the song config and the song UI asset bundles on a SimpleLoader, and
 * OnStateAssetLoaded clears the waiting flag once they finish. On an entry from a lesson it hides
 * the topics, reads the experience flag from the VideoGameFlow state changer, emits
 * ShowOpeningPage and clears the flag at once. DeinitState and Dispose both unload whatever asset
 * bundles mLoadedABNames lists.
 */
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Loaders;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Jalnera.Game
{
	/// <summary>
	/// 英文儿歌界面的状态
	/// </summary>
	public class ApplicationChildrenSongState : FState, ITransableWaitLoadingState
	{
		private IUIAgent mUIAgent;
		private List<string> mLoadedABNames;
		private bool isExperience;
		private bool isEntranceFromLesson;


		public ApplicationChildrenSongState() : base((int)EnumApplicationState.EnglishSongsPage)
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			CleanStateAssets();
		}

		private void CleanStateAssets()
		{
			// Runs from Dispose, from DeinitState and later from the UI agent's release callback,
			// so it can run more than once on the same list.
			Singletons<AssetBundlesManager>.Instance.UnloadABList(ref mLoadedABNames, true);
			if (mLoadedABNames != null)
			{
				mLoadedABNames.Clear();
			}
		}

		public override void InitState(IStateParam param = null)
		{
			base.InitState(param);
			// Set before either path so the transition waits, and each path clears it: the lesson
			// path at once, the normal path when the loader reports completion.
			IsWaitingLoading = true;
			var stateParam = param as ChildrenSongStateParam;
			// A missing param, or one of another type, counts as a normal entry.
			isEntranceFromLesson = stateParam != null && stateParam.IsEntranceFromLesson;
			// Unless entered from a lesson, the song page loads.
			if (!isEntranceFromLesson)
            {
				CheckView();
            }
			else if (isEntranceFromLesson)
            {
				"SetTopicsVisible".Var(false).VarEnd<INotice>("Notice", null, false);
				// On this path stateParam is non-null, but StateChanger must be a VideoGameFlow
				// for the experience flag to be read.
				isExperience = (stateParam.StateChanger as VideoGameFlow).GetIsExperience();
				CheckViewFromLesson();
            }
		}

		public override void DeinitState()
		{
			base.DeinitState();
			CleanStateAssets();

			if (mUIAgent != null)
			{
				mUIAgent.WillRelease = true;
				// The agent calls CleanStateAssets again when its UI is released, after this state
				// has already let go of the agent.
				mUIAgent.OnUIReleaseCallback = CleanStateAssets;
				mUIAgent.Vaild = true;
				mUIAgent = null;
			}
		}

		private void CheckView()
		{
			// With no UI agent the loader fetches the assets; otherwise the loaded callback runs
			// at once with a null loader.
			if (mUIAgent == null)
			{
				SimpleLoader simpleLoader = new SimpleLoader();
				simpleLoader.IsAutoRelease = true;
				simpleLoader.OnLoaded = OnStateAssetLoaded;
				simpleLoader.AddConfigUpdate("en_child_song_config/en_child_song_config.ab", "en_child_song_config/en_child_song_config.ab".SplitToResVersionName(false), false, true);
				simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song", true), Consts.TailWithDotAB("ui_children_song"), false, true);
				simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song_list_menu", true), Consts.TailWithDotAB("ui_children_song_list_menu"), false, true);
				simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song_alphabet", true), Consts.TailWithDotAB("ui_children_song_alphabet"), false, true);
				simpleLoader.AddABUpdate(Consts.GetUIABName("ui_children_song_animal", true), Consts.TailWithDotAB("ui_children_song_animal"), true, true);
			}
			else
			{
				OnStateAssetLoaded(null);
			}
		}

		private void CheckViewFromLesson()
        {
			IsWaitingLoading = false;
			"ShowOpeningPage".Emit(isExperience, "GetBoolNotice", "");
		}

		private void OnStateAssetLoaded(SimpleLoader loader)
		{
			// The loader argument is ignored, so the null passed on the agent path is fine.
			IsWaitingLoading = false;
		}

		public void ShowStateContent()
		{
			// The lesson path shows its own opening page instead, so song mode 0 is selected only
			// on the normal path.
			if(!isEntranceFromLesson)
				"SetSelectedSongMode".Emit(0, "GetIntNotice", "");
		}

		public void OnTransitionOver(ref INotice notice)
		{

		}

		public void OnTransitionMid(ref INotice notice)
		{
		}
		public bool IsWaitingLoading { get; set; }
	}
}
