/*
 * Checks game resource versions against a server list and drives the downloads that follow.
 * Execute first sets up shared state on demand: singletons, the fixed preload array and the
 * first-batch name list. It then answers the sub-commands that need no request from cached fields,
 * or sends the version-list GET, or opens the loading screen. A successful reply is parsed into
 * ResVersionInfo entries that fill two loaders: mResFirstLoader for "res" and first-batch names,
 * and mResVerisionLoader for other auto-update entries, counted in AutoUpdateTotal.
 * SUB_START_LOAD_RES and SUB_IS_LOADING_NOTICE_NEED_RESEND use mResVerisionLoader, and
 * SUB_GET_DYNAMIC_UPDATE_RES reads mDynUpdateInfos, so all three depend on a successful
 * SUB_GET_VERSIONS_IN_INIT having run first.
 */
namespace Jalnera.Game
{
    using UnityEngine;
    using Jalnera.Framework.Cores.Commands;
    using Jalnera.Framework.Interfaces;

    using System;
    using System.IO;
    using System.Text;

    using Jalnera.Applications;
    using Jalnera.Applications.UI;
    using Jalnera.Applications.Interfaces;

    using Jalnera.Framework.UI;
    using Jalnera.Framework.Tools;
    using Jalnera.Framework.Loaders;
    using Jalnera.Framework.Cores.Notices;
    using System.Collections.Generic;

    public class ResVersionsCommand : Command
	{
		/// <summary>
		/// Sub-command that sends the version-list GET from DealWithResVersionNetRequest; it is the
		/// only sub-command here that calls SendGET.
		/// </summary>
		public const int SUB_GET_VERSIONS_IN_INIT = 0;

		/// <summary>
		/// 获取当前的资源下载器SimpleLoader
		/// 子命令Name：Res
		/// 返回类型：GetObjectNotice<SimpleLoader>
		/// </summary>
		public const int SUB_GET_RES_UPDATE_LOADER = 2;

		/// <summary>
		/// 开始加载资源
		/// </summary>
		public const int SUB_START_LOAD_RES = 3;

		/// <summary>
		/// 获取游戏运行时需要预加载的资源
		/// </summary>
		public const int SUB_GET_PRELOAD_RES_LIST = 4;

		/// <summary>
		/// 检查加载图Loading的通知是否是要需要重新发送
		/// </summary>
		public const int SUB_IS_LOADING_NOTICE_NEED_RESEND = 5;

		/// <summary>
		/// 获取动态更新的资源列表
		/// </summary>
		public const int SUB_GET_DYNAMIC_UPDATE_RES = 6;

		/// <summary>
		/// Fallback local version when nothing is stored; GetResLocalVersion treats this value as
		/// "no local version", and IsDifferentVersion parses it in place of an empty local version.
		/// </summary>
		private static readonly string defaultVersionCode = "0";

		/// <summary>
		/// Client-side version table set through the inspector; it must be assigned before the
		/// first Execute, because CheckNotEmpty calls into it on every run.
		/// </summary>
		[SerializeField]
		private ResVersionConfig m_ClientResVersion = null;

		[SerializeField]
		private ResWhiteListConfig m_ClientResWhiteList = null;

		public ResVersionConfig ClientResVersion 
        {
			get {
				return m_ClientResVersion;
			} 
        }

		public override int Name { get { return 1030; } }

		/// <summary>
		/// Number of entries queued on mResVerisionLoader by WillAutoUpdate; reset to 0 on each
		/// successful version reply and passed to ShouldPreUpdateAsset to choose between starting
		/// that loader and skipping it.
		/// </summary>
		public int AutoUpdateTotal 
		{ 
			get;
			private set;
		}

		/// <summary>
		/// Scratch values reused while parsing each JSON entry; ShouldNeedUpdateServerVersion
		/// resets mJSONTemp and mVersionTemp when it finishes.
		/// </summary>
		private string mJSONTemp = null;
		private string[] mSplitsForFixDynLoadName = null;
		private StringBuilder mSbdTemp = null;
		private ResVersionInfo mVersionTemp = null;

		/// <summary>
		/// Result list for SUB_GET_DYNAMIC_UPDATE_RES; rebuilt by InitWillDynUpdateList and filled
		/// by CheckDynamicUpdateRes.
		/// </summary>
		private List<IResVersionInfo> mWillDynUpdateInfos = null;
		/// <summary>
		/// Set by ExecuteNetIndependence: false when the sub-command was answered locally, true
		/// when Execute must go on to DealWithResVersionNetRequest.
		/// </summary>
		private bool mIsNetIndependence = false;

		/// <summary>
		/// Client table entry for the resource being checked right now; one helper sets it and the
		/// following ones read it, so the call order within one check must stay as it is.
		/// </summary>
		private ResVersion mCurrentCheckVersion = null;
		//缓存最新资源V代码
		private KeyValueList<string, int> mNewerVersionCodeCache = new KeyValueList<string, int>();

		#region Dependence
		/// <summary>
		/// These references are filled on first use by InitSingletonsRef and kept afterwards.
		/// </summary>
		private PlayerLocalData mLocalData = null;

		//网络通讯模块
		private NetDistributer mNetDistributer = null;
		//首批Res下载器
		private SimpleLoader mResFirstLoader = null;

		//版本合集下载器
		private SimpleLoader mResVerisionLoader = null;
		//加载图Loading的通知类
		private ILoadingNotice mVersionResLoadingNotice = null;
		//游戏运行时要加载的其他资源
		//Loading的时候是不需要加载此资源的，因为初始的时侯是直接使用Bundle的名字去加载
		//指定loadType为oldAssetBundle可以使用旧版的AB名字直接加载
		//loadType为treeAssetBundle使用指定的treeName可以加载树形目录的Asset的名字，也是添加到Unity的AssetBundleMenifest资源列表中
		//使用Unity提供的GetAllAssetBundle需要使用managifest的Asset来加载，所以就算指定youself也无法在游戏初始状态下加载
		//只能在游戏时候才能使用了
		private PreloadItem[] mPreloadResInfoItems = null;
		//Loading的次级首批资源
		private List<string> mResFirstChecks = null;

		/// <summary>
		/// Outdated entries found by IsDifferentVersion during auto-update checks; sent as the
		/// result by ResVersionsChecked and emptied by ShouldPreUpdateAsset.
		/// </summary>
		private List<IResVersionInfo> mWillAutoUpdateInfos = null;

		//动态更新资源
		private KeyValueList<string, IResVersionInfo> mDynUpdateInfos = null;
		#endregion
		/// <summary>
		/// init some object if they are null
		/// </summary>
		/// <returns></returns>
		private void CheckNotEmpty()
		{
			// Runs at the start of every Execute; each field below is built only on the first call
			// and reused afterwards.
			if (mDynUpdateInfos == null)
			{
				mDynUpdateInfos = new KeyValueList<string, IResVersionInfo>();
			}

			InitSingletonsRef ();

			InitPreloadResInfoItems();
		}

		private void InitSingletonsRef()
		{
			if (mNetDistributer == null) 
			{
				mNetDistributer = Singletons<NetDistributer>.Instance;
			}

			if (mWillAutoUpdateInfos == null) 
			{
				mWillAutoUpdateInfos = new List<IResVersionInfo>();
			}

			if (mLocalData == null) 
			{
				mLocalData = Singletons<PlayerLocalData>.Instance;
			}
		}

		/// <summary>
		/// Called on every Execute: SyncDynamicLoadTestSample repeats each time, while the preload
		/// array and the first-batch list are built only once.
		/// </summary>
		private void InitPreloadResInfoItems()
		{
			//Asset预加载的资源列表
			m_ClientResVersion.SyncDynamicLoadTestSample();

			if (mPreloadResInfoItems == null)
			{
				// Order is config bundles, then the tree bundle "res" and locals, then the UI
				// bundles; SUB_GET_PRELOAD_RES_LIST hands out this same array.
				mPreloadResInfoItems = new PreloadItem[] {
					new PreloadItem () { loadType = PreloadItem.LoadType.CONFIG_ASSET_BUNDLE, resName = "main_confs/main_confs.ab"},
					new PreloadItem () { loadType = PreloadItem.LoadType.CONFIG_ASSET_BUNDLE, resName = "client_confs/client_confs.ab"},
					new PreloadItem () { loadType = PreloadItem.LoadType.CONFIG_ASSET_BUNDLE, resName = "en_guide_conf/en_guide_conf.ab"}, //新手引导
					new PreloadItem () { loadType = PreloadItem.LoadType.CONFIG_ASSET_BUNDLE, resName = "parent_center_config/parent_center_config.ab"}, //家长中心配置
					new PreloadItem () { loadType = PreloadItem.LoadType.CONFIG_ASSET_BUNDLE, resName = "signin_config/signin_config.ab"}, //签到系统配置
					new PreloadItem () { loadType = PreloadItem.LoadType.CONFIG_ASSET_BUNDLE, resName = "evaluating_config/evaluating_config.ab"}, //宝贝评价系统配置
					new PreloadItem () { loadType = PreloadItem.LoadType.CONFIG_ASSET_BUNDLE, resName = "en_child_nickname_config/en_child_nickname_config.ab"}, //企鹅宝宝id设置
					new PreloadItem () { loadType = PreloadItem.LoadType.CONFIG_ASSET_BUNDLE, resName = "en_videogame_conf/en_videogame_conf.ab"}, //企鹅游戏配置

					//////////////////  游戏加载前需要更新的资源///////////////////////////////
					new PreloadItem () { loadType = PreloadItem.LoadType.TREE_ASSET_BUNDLE, resName = "res"},
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = "locals/locals.ab"},

					//////////////////  界面以及加载Loading相关资源
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = Consts.GetUIABName("ui_message_box", true)},
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = Consts.GetUIABName("ui_avatars", true)},	
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = Consts.GetUIABName("ui_buttons", true)},	
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = Consts.GetUIABName("ui_icons", true)},	
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = Consts.GetUIABName("ui_topic_entrance_widget", true)},	
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = Consts.GetUIABName("ui_game_start_page", true)},	
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = Consts.GetUIABName("ui_lessons_card", true)},	
					new PreloadItem () { loadType = PreloadItem.LoadType.OLD_ASSET_BUNDLE, resName = Consts.GetUIABName("ui_mainest_page", true)},
				};

				// Each preload item decides whether to add its name to mResFirstChecks;
				// IsFirstBatchRes later matches server resource names against this list, and
				// matches go to mResFirstLoader.
				if (mResFirstChecks == null) 
				{
					mResFirstChecks = new List<string> ();

					int len = mPreloadResInfoItems.Length;

					for (int i = 0; i < len; i++) 
					{
						mPreloadResInfoItems [i].CheckAndFillToPreloadList (ref mResFirstChecks);
					}
				}
			}
		}

		/// <summary>
		/// param must be a CommonValueNotice&lt;T&gt;; the as cast yields null for any other type
		/// and the assignment then throws.
		/// </summary>
		private void SetValueToCommonValueNotice<T>(ref T value, ref ICommandParam notice)
		{
			(notice as CommonValueNotice<T>).Value = value;
		}

		/// <summary>
		/// Answers requests from cached state. Case 2 returns mResVerisionLoader, which stays null
		/// until a version reply has succeeded; case 4 always has an array because CheckNotEmpty
		/// ran first.
		/// </summary>
		private void ExecuteNetIndependence(ref ICommandParam param)
		{
			switch (param.SubCommand) 
			{
				//获取当前的资源下载器SimpleLoader
				//子命令Name：Res
				//返回类型：GetObjectNotice<SimpleLoader>
				case SUB_GET_RES_UPDATE_LOADER:
					mIsNetIndependence = false;
					SetValueToCommonValueNotice<SimpleLoader>(ref mResVerisionLoader, ref param);
					break;

				case SUB_GET_PRELOAD_RES_LIST:
					mIsNetIndependence = false;
					SetValueToCommonValueNotice<PreloadItem[]> (ref mPreloadResInfoItems, ref param);
					break;

				case SUB_IS_LOADING_NOTICE_NEED_RESEND:
					CheckResendLoadingNotice();
					break;

				case SUB_GET_DYNAMIC_UPDATE_RES:
					GetDynamicUpdateRes(param as IValueHolder<List<SimpleLoaderResItem>, List<IResVersionInfo>>);
					break;

				// Any other sub-command, including 0 and 3, continues to the request path in
				// Execute.
				default:
					mIsNetIndependence = true;
					break;
			}
		}

		/// <summary>
		/// Retries the loading notice held back by SendAssetWillLoadTotal. Once a receiver takes
		/// it, the notice is stored back under "LoadingNotice" and the field is cleared, so it is
		/// handled once. Preload then starts with the notice's own ResTotalCount rather than
		/// AutoUpdateTotal.
		/// </summary>
		private void CheckResendLoadingNotice()
		{
			mIsNetIndependence = false;
			//因为初始的时候需要强制等待我们做好的加载界面后续完成才能往下走
			//但是因为Command次序的前后原因，初始Loading是没法出来有资源加载的
			//所以我们需要加载Loading完成后，手动发个通知让他开始加载，这里RecivedNotice是
			//获取通知是否真实发送出去的一个区别（warning：有要求Loading通知跟下面检查是否发送的通知的koeyId必须一致））
			if (mVersionResLoadingNotice != null)
			{
				NoticeManagerExtensions.Send(mVersionResLoadingNotice, LoadingWidget.NOTICE_LOADING, false);

				// IsRecivedNotice tells whether the send just above reached a listener; if not,
				// the notice stays held for the next SUB_IS_LOADING_NOTICE_NEED_RESEND.
				if (mVersionResLoadingNotice.IsRecivedNotice)
				{
					int total = mVersionResLoadingNotice.ResTotalCount;
					//这里需要吧之前的还原，要不然唯一句柄就没有了
					IOCExtensions.Store<ILoadingNotice>("LoadingNotice", mVersionResLoadingNotice);
					//记着当前置空啊！！！否则内存泄漏了我也是醉了的
					mVersionResLoadingNotice = null;

					ShouldPreUpdateAsset (total);
				}
			}
		}

		/// <summary>
		/// param must implement this IValueHolder, or the as cast gives null; its loader item list
		/// is walked and Result is set to the rebuilt mWillDynUpdateInfos.
		/// </summary>
		private void GetDynamicUpdateRes(IValueHolder<List<SimpleLoaderResItem>, List<IResVersionInfo>> dynamicUpdateNotice)
		{
			mIsNetIndependence = false;
			List<SimpleLoaderResItem> loaderItems = dynamicUpdateNotice.GetValue ();
			WalkDynamicUpdateLoaderItems (ref loaderItems);
			dynamicUpdateNotice.Result = mWillDynUpdateInfos;
		}

        /// <summary>
        /// The old list is reclaimed only when it has entries; max sets the new list's capacity,
        /// and 0 means default capacity.
        /// </summary>
        private void InitWillDynUpdateList(int max = 0)
        {
			if (mWillDynUpdateInfos != null && mWillDynUpdateInfos.Count > 0)
			{
				Utils.Reclaim<IResVersionInfo>(ref mWillDynUpdateInfos, false, false);
			}
			mWillDynUpdateInfos = (max == 0) ? new List<IResVersionInfo>() : new List<IResVersionInfo>(max);
		}

		/// <summary>
		/// Each loader item is checked on its own; name is only a scratch variable and is
		/// overwritten by every call.
		/// </summary>
		private void WalkDynamicUpdateLoaderItems(ref List<SimpleLoaderResItem> loaderItems)
		{
			int aTotal = loaderItems.Count;

			InitWillDynUpdateList (aTotal);

			SimpleLoaderResItem item;
			string name = string.Empty;
			for (int i = 0; i < aTotal; i++) 
			{
				item = loaderItems [i];
				SetDynamicUpdateLoaderItem (ref name, ref item);
			}
		}

		/// <summary>
		/// Keeps only the text after the last '/': "ui/parts/ui_icons.ab" becomes "ui_icons.ab",
		/// and a name without '/' comes back unchanged.
		/// </summary>
		private string FixDynamicLoadName(ref string resName)
		{
			//这里是因为 Unity的heirarchyAB包加载时候是按照 内部字符串 "Asset/Res/" + AbName来进行的加载的，
			//内部需要的文件路径的key相匹配，这里我们用PathUitls.GetAbPath来获取Asset的虚拟路径
			//但是在内部还是使用Res/{AbName}的方式获取，所以这里做了此操作来解决此问题
			if (resName.Contains ("/"))
			{
				mSplitsForFixDynLoadName = resName.Split ('/');
				return mSplitsForFixDynLoadName [mSplitsForFixDynLoadName.Length - 1];
			}
			return resName;
		}

		private void SetDynamicUpdateLoaderItem(ref string resName, ref SimpleLoaderResItem item)
		{
			//根据当前查询的res名字获取的结果的名字可能区分大小写
			resName = item.DynamicLoadName;

			//这里主要针对UI分段资源进行加载的时候，loader进行下载的时候AbName需要全名增加了目录名，ResVersion此时无从获取，因此进行此操作
			resName = FixDynamicLoadName(ref resName);

			// An item whose trimmed name has no client table entry is logged and skipped, so it
			// never reaches mWillDynUpdateInfos.
			mCurrentCheckVersion = null;
			m_ClientResVersion.RefVersionInfo (ref resName, out mCurrentCheckVersion);
			Singletons<Tester>.Instance.Log(Singletons<TesterBaseApp>.Instance, -1, mCurrentCheckVersion == null, "warning: current check version is null abName is ".Append(resName));
			if (mCurrentCheckVersion == null)
				return;
			//这是为了还原常规的无路径的大小写的resName
			resName = mCurrentCheckVersion.resource_name;

			// The key is the table's resource_name, not the loader's name, and it refers to an
			// entry cached by CheckAndCacheDynamicUpdateRes during the version reply; the table's
			// version_code serves as the default local version.
			IResVersionInfo info = mDynUpdateInfos [resName];
			CheckDynamicUpdateRes(ref info, mCurrentCheckVersion.version_code);
		}

		/// <summary>
		/// Every call first makes sure shared state exists, then answers locally or passes
		/// sub-commands 0 and 3 to DealWithResVersionNetRequest; the form carries the device OS and
		/// the current game id.
		/// </summary>
		public override void Execute(ICommandParam param) 
		{
			base.Execute (param);

			CheckNotEmpty();

			ExecuteNetIndependence(ref param);
			if (mIsNetIndependence)
			{
				string action = "v1/Version/getResourceVersionList";
				Services services = Singletons<Services>.Instance;

				//请求初始版本列表参数
				KeyValueList<string, string> form = new KeyValueList<string, string> ();
				form.Put("app_type", services.DeviceOS.ToString());
				form.Put("subject", services.CurrentGameID.ToString());

				DealWithResVersionNetRequest(ref action, ref form, ref param);
			}
		}

		/// <summary>
		/// Only sub-command 0 uses action and form; sub-command 3 opens the loading screen instead,
		/// and any other value that reaches here does nothing.
		/// </summary>
		private void DealWithResVersionNetRequest(ref string action, ref KeyValueList<string, string> form, ref ICommandParam param)
		{
			switch (param.SubCommand)
			{
				case SUB_GET_VERSIONS_IN_INIT:
					mNetDistributer.SendGET(action, ref form, OnGetInitVersionSuccess, OnGetInitVersionFailed, true);
					break;

				case SUB_START_LOAD_RES:
					StartLoadRes ();
					break;
			}
		}
		/// <summary>
		/// 开始进行资源下载，此时会发送一个预下载的资源总数通知
		/// </summary>
		private void StartLoadRes()
		{
			OpenLoading();
			SendAssetWillLoadTotal();
		}

		//检查并缓存动态更新资源的项目
		private bool CheckAndCacheDynamicUpdateRes(ref IResVersionInfo resVersInfo)
        {
			//自动更新的只有子游戏的资源才有，企鹅游戏，主界面，存储到本地的更新资源
			bool isAuto = resVersInfo.IsAutoUpdate || mCurrentCheckVersion.isAutoLoadUpdate;

			// Reads mCurrentCheckVersion as set by CheckAndFillNewResVersion. With neither flag
			// set, the entry is cached and false is returned. With IsAutoUpdate alone, it is not
			// cached and true is returned. With isAutoLoadUpdate on the client entry, it is cached
			// and true is returned. The result decides whether CheckAutoUpdateVersion compares
			// versions.
			if (!isAuto || mCurrentCheckVersion.isAutoLoadUpdate)
			{
				string aResName = resVersInfo.ResourceName;

				//资源名是可以唯一的，因为包括目录的结构的层级的,泰国早教没有AutoUpdate
				//这里债加上既不是Auto也不是Edit的顾虑的是针对“Assets/Res/ExtraGames/taiguo/AB_Res/Scene1/”目录和“Assets/Res/ExtraGames/taiguo/AB_Res/res/”这两个目录
				//他们与ResBuilder要先进行动态更新以新实现的存在安卓的demo报错有关，我们在Editor模式下忽略
				

				if (!mDynUpdateInfos.IsContainsKey(aResName))
				{
					// The first entry stored under a name is kept; later entries with the same
					// name leave the cache unchanged.
					Singletons<Tester>.Instance.Log(-1, false, "Res is dynamic res: ".Append(aResName));
					mDynUpdateInfos[aResName] = resVersInfo;
				}
			}
			return isAuto;
		}

		//检查是否是需要自动更新的res
		private void CheckAutoUpdateVersion(ref IResVersionInfo resVersInfo, string defaultVersion = "")
		{
			// Per server entry, the order is: fill mCurrentCheckVersion, check for duplicates,
			// cache dynamic entries, then compare with the local version; the later steps read
			// mCurrentCheckVersion as the first step left it.
			Singletons<Tester>.Instance.ExpressionTestValue<IResVersionInfo>(resVersInfo, Singletons<TesterAssets>.Instance.OnTestFirstBatchesRes, true);

			int operate_del;
			CheckAndFillNewResVersion(ref resVersInfo, out operate_del);

			bool isNewerVersionBetweenSames = IsNewerVersionBetweenSames(ref resVersInfo);

			// Deleted entries and entries not newer than an earlier one with the same name stop
			// here; the duplicate check has already run, so a deleted entry still records its
			// version code in the cache.
			if (operate_del != 0 || isNewerVersionBetweenSames)
			{
				return;
			}

			//要先进行缓存，因为如果在Editor模式下，并且没有对这些Root的AB进行打包，那么不会进行更新的资源也需要先加入到
			//期待中进行加载
			//但是有待注意的是在EvalutingConfig等由代码控制但是配置是动态读取的ui配置的bundle没有打包的情况下，请注意是否会在程序初始进入
			//加大资源量
			if (CheckAndCacheDynamicUpdateRes(ref resVersInfo))
			{
				//判断本地资源版本号是否存在
				int status;
				string curVersion = CheckExistsAndGetLocalVer(ref resVersInfo, out status, 1, defaultVersion);

				//根据返回结果，判断是否发起资源的下载请求
				if (status == 0)
				{
					WillAutoUpdate(curVersion, ref resVersInfo);
				}
			}
		}

		/// <summary>
		/// IsDifferentVersion adds an outdated entry to mWillAutoUpdateInfos even when it is a
		/// video or is not queued on any loader below.
		/// </summary>
		private void WillAutoUpdate(string curVersion, ref IResVersionInfo resVersInfo)
		{
			//检查本地资源版本与服务器资源版本是否有区别
			bool isDiff = IsDifferentVersion(curVersion, ref resVersInfo, ref mWillAutoUpdateInfos);

			string dir = resVersInfo.ResourceDir;
			//如果有区别，并且文件不是视频类型的，则需要自动更新Preload
			if (isDiff && !ResVersionConfig.IsVideoFile(ref dir))
			{
				// First-batch names go to mResFirstLoader, created here if the "res" entry did not
				// create it; other outdated entries are queued only when IsAutoUpdate is set, and
				// only those count toward AutoUpdateTotal.
				bool isFirstBatchRes = IsFirstBatchRes(ref resVersInfo);

				Singletons<Tester>.Instance.Log(23, isFirstBatchRes, resVersInfo.ResourceName);

				//检查是否是首批资源
				if (isFirstBatchRes)
				{
					if (mResFirstLoader == null)
					{
						mResFirstLoader = new SimpleLoader();
					}
					mResFirstLoader.AddLoad (ref resVersInfo);
				}
				else
				{
					if (resVersInfo.IsAutoUpdate)
					{
						mResVerisionLoader.AddLoad (ref resVersInfo);
						AutoUpdateTotal++;
					}
				}
			}
		}

		/// <summary>
		/// An exact, case-sensitive match of the server name against the preload-derived list;
		/// false when the list was never built.
		/// </summary>
		private bool IsFirstBatchRes(ref IResVersionInfo resVersInfo)
		{
			return mResFirstChecks != null && (mResFirstChecks.IndexOf (resVersInfo.ResourceName) >= 0);
		}

		/// <summary>
		/// Compares as integers: local "3" against server "5" adds the entry and returns true,
		/// while "5" against "5" or "7" against "5" returns false. An empty local version counts as
		/// "0", and non-numeric text makes int.Parse throw.
		/// </summary>
		private bool IsDifferentVersion(string curVersion, ref IResVersionInfo resVersInfo, ref List<IResVersionInfo> waitingForUpdates)
		{
			bool isDiff = false;

			int localVer = int.Parse(curVersion.IsNullOrEmpty() ? defaultVersionCode : curVersion);
			int serverVer = int.Parse(resVersInfo.VersionCode);

			if (localVer < serverVer)
			{
				Singletons<Tester>.Instance.Log(-1, "log: Local versoin is less than server.");
				waitingForUpdates.Add (resVersInfo);
				isDiff = true;
			}

			return isDiff;
		}

		/// <summary>
		/// When the client table has no entry, GetNewResVersion builds one from the server info. A
		/// built entry or a video entry gets its local key registered with PlayerLocalData. result
		/// is 1 for an entry marked isDelete and 0 otherwise.
		/// </summary>
		private void CheckAndFillNewResVersion(ref IResVersionInfo resVersInfo, out int result)
		{
			string aResName = resVersInfo.ResourceName;
			mCurrentCheckVersion = null;
			m_ClientResVersion.RefVersionInfo (ref aResName, out mCurrentCheckVersion);
			bool isNull = mCurrentCheckVersion == null;
			if (isNull)
			{
				mCurrentCheckVersion = ResVersion.GetNewResVersion(ref resVersInfo, ref m_ClientResVersion);
			}

			string localPriv = PathUtils.GetResVersionPrivKey(resVersInfo.IsConfigFile, resVersInfo.ResourceName);
			mCurrentCheckVersion.localKey = localPriv;
			if (isNull || ResVersionConfig.IsVideoFile(ref mCurrentCheckVersion.dir))
			{
				mLocalData.AddResToPriv(ref localPriv);
			}

			Singletons<Tester>.Instance.Log(-1, mCurrentCheckVersion.isDelete, "warning: res version is deleted in CheckAndFillNewResVersion");
			result = mCurrentCheckVersion.isDelete ? 1 : 0;
		}

		/// <summary>
		/// The first version code seen for a name is cached. Example: "a" v5 and then "a" v3 marks
		/// the second as not newer; a later "a" v7 passes, but the cache still holds 5.
		/// ShouldNeedUpdateServerVersion clears the cache after each reply.
		/// </summary>
		private bool IsNewerVersionBetweenSames(ref IResVersionInfo resVersInfo)
		{
			bool isNewerVersionBetweenSames = false;

			string aResName = resVersInfo.ResourceName;
			//获取最新的V代码
			int currVer = int.Parse(resVersInfo.VersionCode);

			//本方法检查新的版本V值是否新过以前的版本，如果放在服务端也可能会触发异常，如果资源比较乱无序的话
			if (mNewerVersionCodeCache.IsContainsKey(aResName))
			{
				int newerCode = mNewerVersionCodeCache[aResName];

				if (currVer <= newerCode)
				{
					isNewerVersionBetweenSames = true;
				}
			}
			else
			{
				mNewerVersionCodeCache[aResName] = currVer;
			}

			return isNewerVersionBetweenSames;
		}

		/// <summary>
		/// errorResult starts at 0 and only becomes errorValue for an entry marked deleted.
		/// </summary>
		private string CheckExistsAndGetLocalVer(ref IResVersionInfo resVersInfo, out int errorResult, int errorValue = 1, string defaultVersion = "")
		{
			errorResult = 0;

			string curVersion = string.Empty;
			// ui_fonts.ab returns the server code itself, so it never compares as outdated.
			if (resVersInfo.ResourceName == "ui_fonts.ab")
			{
				curVersion = resVersInfo.VersionCode;
				return curVersion;
			}

			bool willAutoReturn = false;
			Singletons<TesterApp>.Instance.CheckWillIgnoreVersoinForEditor(ref curVersion, ref resVersInfo, ref mCurrentCheckVersion, ref willAutoReturn);
			// When the editor hook sets willAutoReturn, "0" comes back with status 0, so any
			// positive server version compares as outdated.
			if (willAutoReturn)
			{
				return defaultVersionCode;
			}

			if (mCurrentCheckVersion.isDelete)
			{
				errorResult = errorValue;
			}
			Singletons<Tester>.Instance.Log(-1, mCurrentCheckVersion.isDelete, "warning: res version is deleted in CheckExistsAndGetLocal");
			int getVerSucc;
			curVersion = GetResLocalVersion(ref resVersInfo, ref mCurrentCheckVersion, out getVerSucc, defaultVersion);
			// A result of 0 means no local or packed copy was found, so the resource's local key
			// is dropped from PlayerLocalData.
			if (getVerSucc == 0)
			{
				mLocalData.RemovePrivRes(mCurrentCheckVersion.localKey);
			}

			return curVersion;
		}

		/// <summary>
		/// Reads the version stored for the resource dir, falling back to defaultVersion (or "0"
		/// when empty), and rereads with "0" if that read reports failure. A "0" result is then
		/// settled by HasPackResVersion: true takes the server code, which makes the entry current,
		/// while false keeps "0" and sets result to 0.
		/// </summary>
		private string GetResLocalVersion(ref IResVersionInfo resVersInfo, ref ResVersion packResVer, out int result, string defaultVersion = "")
		{
			result = 1;
			string dir = resVersInfo.ResourceDir;

			//获取本地资源版本号
			string defVer = defaultVersion.IsNullOrEmpty() ? defaultVersionCode : defaultVersion;
			int getSucc;
			string curVersion = mLocalData.GetResVersionFromLocal(dir, out getSucc, defVer);
			//当本地存储的是非默认值，并且获取数据是失败的，证明是没有存储的，这个时候就需要获取打包时候的数据
			if (getSucc == 0)
			{
				int ignoredSucc;
				curVersion = mLocalData.GetResVersionFromLocal(dir, out ignoredSucc, defaultVersionCode);
			}
			Singletons<Tester>.Instance.Log(-1, resVersInfo.IsAutoUpdate, "log: Get res local version, statu = ".Append(getSucc.ToString()));
			Singletons<Tester>.Instance.Log(-1, resVersInfo.IsAutoUpdate, "log: Get res local version, res name = ".Append(resVersInfo.ResourceName));

			//获取到默认值，需要检查路径下的
			if (curVersion == defaultVersionCode)
			{
				// Example: nothing stored and no packed copy returns "0" with result 0, so a
				// server version of 4 compares as outdated.
				string packFilePath;
				bool hasPackRes = HasPackResVersion(ref resVersInfo, ref packResVer, out packFilePath);
				if (hasPackRes)
				{
					curVersion = resVersInfo.VersionCode;
				}
				else
				{
					//判读指定路径下是否有本地资源， 
					//获取的版本没有结果，不删除本地资源
					result = 0;
				}
			}

			return curVersion;
		}

		/// <summary>
		/// Deleted entries stop at status != 0 and are left out of mWillDynUpdateInfos. Otherwise
		/// the flag comes from the version comparison or, when versions match, from
		/// FileExistsOrResetDynamic. The Contains check is needed because IsDifferentVersion has
		/// already added outdated entries to the same list.
		/// </summary>
		private void CheckDynamicUpdateRes(ref IResVersionInfo resVersInfo, string defaultVersion = "")
		{
			Singletons<Tester>.Instance.ExpressionTestValue<IResVersionInfo>(resVersInfo, Singletons<TesterAssets>.Instance.OnTestCheckDynamicRes, true);

			//判断本地资源版本号是否存在
			//避免版本和编辑器从当前Ab路径下搬运所造成的有ab版本号的假象（编辑器搬运没有版本）
			int status;
			string curVersion = CheckExistsAndGetLocalVer(ref resVersInfo, out status, 1, defaultVersion);

			//根据返回结果，判断是否发起资源的下载请求
			if (status != 0)
			{
				return;
			}

			//检查本地资源版本与服务器资源版本是否有区别
			//添加非同版本的动态更新数据
			if (IsDifferentVersion(curVersion, ref resVersInfo, ref mWillDynUpdateInfos))
			{
				resVersInfo.IsNeedDynamicUpdate = true;
			}
			else
			{
				resVersInfo.IsNeedDynamicUpdate = false;
				FileExistsOrResetDynamic(ref resVersInfo, ref mCurrentCheckVersion);
			}

			if (!mWillDynUpdateInfos.Contains(resVersInfo))
			{
				mWillDynUpdateInfos.Add(resVersInfo);
			}

			//Warning：MP4文件用不到这个键值，只要是用通讯资源的资源都需要加入到云端的文件中
			//否则就算走到这里也不会进行加载的，因为加载是以文件存在为依据的且加载之前会自动检查
			if (resVersInfo.IsNeedDynamicUpdate)
			{
				// Every flagged entry has its local key registered, including one whose stale
				// record FileExistsOrResetDynamic has just removed.
				string key = PathUtils.GetResVersionPrivKey(resVersInfo.IsConfigFile, resVersInfo.ResourceName);
				mLocalData.AddResToPriv(ref key);
			}
		}

		/// <summary>
		/// With neither a packed copy nor a local record, the entry is flagged. With a local record
		/// only, the file under persistentDataPath must exist; if it does not, the entry is flagged
		/// and the record is removed. A packed copy leaves the flag false.
		/// </summary>
		private void FileExistsOrResetDynamic(ref IResVersionInfo resVersInfo, ref ResVersion packResVer)
		{
			//存储文件是否存在，缓存路径，打包中版本和本地存储路径加载
			string filePath;
			bool isPackExitsts = HasPackResVersion(ref resVersInfo, ref packResVer, out filePath);
			bool isLocalExists = mLocalData.HasPrivRes(ref resVersInfo);

			if (!isPackExitsts && !isLocalExists)
			{
				resVersInfo.IsNeedDynamicUpdate = true;
				return;
			}

			//本地存储是否一定和本地缓存一致?
			if (!isPackExitsts)
			{
				isPackExitsts = HasCachedFile(ref resVersInfo, out filePath);
				if (!isPackExitsts)
				{
					resVersInfo.IsNeedDynamicUpdate = true;
					//结果于现实不符，清除本地记录
					mLocalData.RemovePrivRes(PathUtils.GetResVersionPrivKey(resVersInfo.IsConfigFile, resVersInfo.ResourceName));
				}
			}
		}

		/// <summary>
		/// Outputs the streaming-assets path for the resource dir and returns the isAutoLoadUpdate
		/// flag of packResInfo as the answer.
		/// </summary>
		private bool HasPackResVersion(ref IResVersionInfo resVersInfo, ref ResVersion packResInfo, out string filePath)
        {
			//包内资源是否存在
			filePath = Application.streamingAssetsPath.Append(ref mSbdTemp, "/", resVersInfo.ResourceDir);
			File.Exists(filePath);

			//直接返回，因为只有调试或自动下载模式下Version Code才会后下载
			//以保证内部有必要包
			return packResInfo.isAutoLoadUpdate;
		}

		private bool HasCachedFile(ref IResVersionInfo resVersInfo, out string filePath)
		{
			//版本是否存在
			//本地自建路径是否存在
			filePath = Application.persistentDataPath.Append("/", resVersInfo.ResourceDir);
			return File.Exists(filePath);
		}

		/// <summary>
		/// True only when the first-batch loader exists and has queued assets.
		/// </summary>
		private bool HasResFirstNeedToLoad()
		{
			return mResFirstLoader != null && mResFirstLoader.Assets != null && mResFirstLoader.Assets.QueueSize > 0;
		}

		/// <summary>
		/// The client table's version code for "res"; ShouldNeedUpdateServerVersion passes it as
		/// the default local version for the "res" entry in CheckResMainestVersion.
		/// </summary>
		private string GetManifestResVersion()
		{
			string manifestResName = "res";
			m_ClientResVersion.RefVersionInfo(ref manifestResName, out mCurrentCheckVersion);
			return mCurrentCheckVersion.version_code;
		}


		/// <summary>
		/// The reply is processed in two passes. The first parses each entry, skips dirs listed in
		/// deleteVersions, and sets isConfig when the dir lacks artVersionPath. It also handles
		/// "res" at once, so mResFirstLoader exists before first-batch entries are queued. The
		/// second passes each entry's client version code, or an empty string when the table has
		/// none, to CheckAutoUpdateVersion as the default local version.
		/// </summary>
		private void ShouldNeedUpdateServerVersion(ref List<JSONObject> list)
		{
			Singletons<TesterApp>.Instance.CheckAndLogResVersionCountIsEmpty(ref list);

			string artVersionPath = "AB_Res/".Append(ref mSbdTemp, "res/");
			
			int len = list.Count;
			string dir;
			string version = GetManifestResVersion();
			List<string> deletedList = m_ClientResVersion.deleteVersions;
			List<IResVersionInfo> arts_cache = new List<IResVersionInfo>();
			int artVerIndex;
			IResVersionInfo info;
			string abName;

			for (int i = 0; i < len; i++)
			{
				mJSONTemp = list[i].ToString();
				mVersionTemp = JsonUtility.FromJson<ResVersionInfo>(mJSONTemp);
				dir = mVersionTemp.resource_dir;
				if(!deletedList.Contains(dir))
				{
					artVerIndex = dir.IndexOf(artVersionPath, StringComparison.Ordinal);
					mVersionTemp.isConfig = artVerIndex == -1;
					info = mVersionTemp;
					arts_cache.Add (info);

					if (mVersionTemp.resource_name == "res")
					{
						CheckResMainestVersion (ref info, ref version);
					}
				}
			}

			len = arts_cache.Count;
			for (int j = 0; j < len; j++)
			{
				info = arts_cache [j];
				abName = info.ResourceName;
				m_ClientResVersion.RefVersionInfo (ref abName, out mCurrentCheckVersion);

				version = mCurrentCheckVersion != null ? mCurrentCheckVersion.version_code : string.Empty;
				CheckAutoUpdateVersion(ref info, version);
			}


			// Per-reply scratch state is reset, the duplicate cache included, so the next reply
			// starts fresh.
			mVersionTemp = null;
			mJSONTemp = string.Empty;
			mNewerVersionCodeCache.Clear(false);
			Utils.Reclaim<IResVersionInfo>(ref arts_cache, true, false);
		}

		/// <summary>
		/// For the "res" entry, mWillDynUpdateInfos and the first-batch loader are rebuilt. The
		/// loader always receives the fixed entry (0, "res"), and also receives the server entry
		/// when it is flagged for dynamic update.
		/// </summary>
		private void CheckResMainestVersion(ref IResVersionInfo info, ref string packResVersionCode)
		{
			//WARNING:特殊资源，游戏需要，即便不下载更新也要使用【TreeResBuilder在初始Preload的时候】
			//动态封装好的Bundle,动态发布以新bundle加载出来的资源一直没更新，并不需要更新
			//但是需要用res这个版本，用动态更新的
			if (info.ResourceName.Equals ("res"))
			{
				InitWillDynUpdateList ();
				CheckDynamicUpdateRes (ref info, packResVersionCode);
				if (mResFirstLoader != null)
				{
					mResFirstLoader.Dispose ();
				}
				mResFirstLoader = new SimpleLoader ();
				if(info.IsNeedDynamicUpdate)
				{
					mResFirstLoader.AddLoad(ref info);
				}
				mResFirstLoader.AddLoad (0, "res");
			}
		}

		/// <summary>
		/// 打开Loading等待界面
		/// </summary>
		private void OpenLoading()
		{
			// Marks the loading widget's UI agent as an open, valid widget and sets its bundle
			// name.
			IUIAgent ui = FinessECS.GetUIAgent<PartsUIAgent>("LoadingWidget", "UISystem");
			ui.ABName = Consts.GetUIABName("ui_loading_widget", true);
			ui.UIKind = UIKind.Widget;
			ui.IsOpen = true;
			ui.Vaild = true;
		}

		/// <summary>
		/// There are three outcomes. With no notice, preload is decided at once from
		/// AutoUpdateTotal. With a notice already received, the same happens and the notice is
		/// stored under "LoadingNotice". With a notice not yet received, any notice held before is
		/// stored first, and the new one is held until SUB_IS_LOADING_NOTICE_NEED_RESEND.
		/// </summary>
		private void SendAssetWillLoadTotal()
		{
			string loadingNoticeKey = "LoadingNotice";
			ILoadingNotice loadingNotice = MethodParmsExtensions.VarEnd<ILoadingNotice>("StartPreLoading", loadingNoticeKey, null, false);
			if (loadingNotice != null)
			{
				if (loadingNotice.IsRecivedNotice)
				{
					ShouldPreUpdateAsset(AutoUpdateTotal);
					//这句注册是为了配合SendResGetLoadingNotice的这里的机制，一定要把这一次也报存起来用来兼容下面的判断
					IOCExtensions.Store<ILoadingNotice>(loadingNoticeKey, loadingNotice);
					
				}
				else
				{
					//这是为了带遇初始的时候就注册过默认的那个LoadingNotice的时候机制，我们先备份这个版本
					if(mVersionResLoadingNotice != null)
					{
						IOCExtensions.Store<ILoadingNotice>(loadingNoticeKey, mVersionResLoadingNotice);
					}
					//这里没有立即到发生的原因是因为，有很多模块会被依赖，而询问Loading方法会得到一个直接callback来通知上层，目前是阻塞的
					//所以这里不能通过中断或异步方式阻塞获取，让上次已方Callback的方式来继续解决
					mVersionResLoadingNotice = loadingNotice;
				}
			}
			else
			{
				ShouldPreUpdateAsset(AutoUpdateTotal);
			}
		}

		private void SkipAssetPreUpdate(int time)
		{
			// Tells listeners that preload was skipped, passing the version loader's LoadID.
			IOCExtensions.Emit<string>("SkipAssetsPreUpdate", mResVerisionLoader.LoadID, "GetStringNotice", "");
		}

		/// <summary>
		/// 开始预下载第一批资源，且Loading图不再监听概
		/// </summary>
		private void OnGetInitVersionSuccess(JSONObject result)
		{
			// 初始化需要自动下载的资源总数
			AutoUpdateTotal = 0;

			// Each successful reply starts from a new version loader and a zero AutoUpdateTotal.
			if (mResVerisionLoader != null)
			{
				mResVerisionLoader.Dispose();
			}
			mResVerisionLoader = new SimpleLoader ();

			ShouldNeedUpdateServerVersion(ref result.list);

			//检查首批资源，如果有变化，更新；如果没变化，执行后续
			if (HasResFirstNeedToLoad())
			{
				// Reporting waits for the first batch; ResFirstLoaded then defers
				// ResVersionsChecked through GameUpdater.CallLater.
				mResFirstLoader.OnLoaded += ResFirstLoaded;
				mResFirstLoader.StartLoad();
			}
			else
			{
				NoFirstResNeedPreUpdate();
			}
		}

		private void ResVersionsChecked()
		{
			// Sends mWillAutoUpdateInfos as the result on notice 2036 through the notice
			// registered as "ResVersionGetNotice". It runs after the first-batch check and again
			// from ShouldPreUpdateAsset.
			IResVersionGetNotice notice = IOCExtensions.Resolve<IResVersionGetNotice>("ResVersionGetNotice", "");
			notice.Result = mWillAutoUpdateInfos;
			NoticeManagerExtensions.Send(notice, 2036, true);
		}

		private void ResFirstLoaded(SimpleLoader target)
		{
			
			mResFirstLoader.Dispose ();
			//使用延时调用的方法来检查是否需要进行资源预更新的调用，而不是直接调用
			//原因：因为ResVersionControl和PlayerLocalData的数据副本更新是异步的
			Singletons<GameUpdater>.Instance.CallLater(AfterFirstResPreUpdated);
		}

		private void OnGetInitVersionFailed(JSONObject result)
		{
			//临时加error_callback先处理崩溃的bug
			Singletons<TesterApp>.Instance.LogResUpdateFailed();
			// Reads ret_code from the reply; a tip for "GetResVersion" is appointed only when
			// CheckNetRequestRetCode answers true.
			int ret_code = (int)result["ret_code"].n;
			bool show_tip = MethodParmsExtensions.VarEnd<bool>(MethodParmsExtensions.Var<int>("CheckNetRequestRetCode", ret_code), "GetBoolNotice", true, false);
			if (show_tip)
			{
				IOCExtensions.Appoints<INotice> ("GetResVersion", "", null);
			}
		}

		private void NoFirstResNeedPreUpdate()
		{
			//释放掉这个对象，没用资源，注意释放资源（不会影响缓存的数据）
			if (mResFirstLoader != null)
			{
				// The unused first-batch loader is disposed and cleared before reporting.
				mResFirstLoader.Dispose();
				mResFirstLoader = null;
			}

			//资源获取完毕
			ResVersionsChecked();
		}

		/// <summary>
		/// A positive count starts mResVerisionLoader, and zero or less schedules
		/// SkipAssetPreUpdate instead. The result is sent before mWillAutoUpdateInfos is cleared,
		/// and the loader must already exist from a successful version reply.
		/// </summary>
		private void ShouldPreUpdateAsset(int resCount)
		{
			//如果资源小于大于0，开始预下载资源
			if (resCount > 0)
			{
				mResVerisionLoader.StartLoad();
			}
			else
			{
				Singletons<GameUpdater>.Instance.CallLater(SkipAssetPreUpdate);
			}

			ResVersionsChecked();
			mWillAutoUpdateInfos.Clear ();
		}

		/// <summary>
		/// 检查第一批资源之后的回调
		/// </summary>
		/// <param name="time">Time.</param>
		private void AfterFirstResPreUpdated(int time)
		{
			// Reports the check result once the deferred call from ResFirstLoaded fires.
			ResVersionsChecked();
		}
	}
}
