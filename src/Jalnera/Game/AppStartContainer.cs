using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The notices and handlers of the start-up sequence and of the net commands: the preload list's
    /// loading, the loading screen's notice, the answer to a failed version request, and the net
    /// results.
    /// </summary>
    public class AppStartContainer : ContainerIOC
    {
        public const int NET_CONTROLLER = 101;

        public override void Start()
        {
            base.Start();
            Register<ResVersionGetNotice, IResVersionGetNotice>("ResVersionGetNotice", Pooling<ResVersionGetNotice>.Instance);
            Register<LoadingNotice, ILoadingNotice>("LoadingNotice", Pooling<LoadingNotice>.Instance);
            Register<NetResultNotice, INetResultNotice>("NetResultNotice", Pooling<NetResultNotice>.Instance);
            Register<CommonValueNotice<JSONObject>, IValueHolder<JSONObject>>("GetNetJSONNotice", Pooling<CommonValueNotice<JSONObject>>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            SetAppoint<IPreloadResNotice>(this, GetPreloadResList);
            SetAppoint<IValueHolder<bool>>(this, CheckNetRequestRetCode);
            SetAppoint<INotice>(this, GetResVersion);
            SetAppoint<ILoadingNotice>(this, StartPreLoading);
            SetAppoint<INetResultNotice>(this, SetNetResult);
            SetAppoint<IValueHolder<JSONObject>>(this, UpdateActivity);
        }

        /// <summary>
        /// Gets the preload list from ResVersionsCommand and loads it; the notice's callback runs when
        /// the batch is loaded. The notice keeps a copy, as it empties its list when pooled.
        /// </summary>
        private void GetPreloadResList(ref IPreloadResNotice target)
        {
            target.SendCommand(NET_CONTROLLER, 1030, ResVersionsCommand.SUB_GET_PRELOAD_RES_LIST);
            PreloadItem[] items = (PreloadItem[])target.GetValue().Clone();
            target.SetValue(items);
            var loader = new SimpleLoader { OnLoaded = target.OnFirstResLoadCompleted, IsAutoRelease = true };
            foreach (var item in items)
                loader.AddLoad((int)item.loadType, item.resName);
            loader.StartLoad();
        }

        /// <summary>
        /// Whether a failed request asks the user to try again: not for an expired token, which has
        /// its own notice.
        /// </summary>
        private void CheckNetRequestRetCode(ref IValueHolder<bool> target)
        {
            int retCode = "CheckNetRequestRetCode".GetVar(0);
            target.SetValue(retCode != NetDistributer.RET_TOKEN_EXPIRED);
        }

        /// <summary>
        /// Asks the user to try the resource versions again, and asks them again on yes.
        /// </summary>
        private void GetResVersion(ref INotice target)
        {
            UIUtils.OpenAlert(string.Empty, "get_res_version_failed".ToLocalsLanguage(), result =>
            {
                if (JSONObject.Create(result).GetIntValue("select_code") > 0)
                    IOCExtensions.Resolve<IResVersionGetNotice>("ResVersionGetNotice").SendCommand(NET_CONTROLLER, 1030, ResVersionsCommand.SUB_GET_VERSIONS_IN_INIT);
            });
        }

        /// <summary>
        /// Offers the loading notice to the loading screen, which marks it received when it is up.
        /// </summary>
        private void StartPreLoading(ref ILoadingNotice target)
        {
            target.IsRecivedNotice = false;
            target.Send(LoadingWidget.NOTICE_LOADING, false);
        }

        /// <summary>
        /// Sends a net command's result: sub-command, success, result, and the notice name.
        /// </summary>
        private void SetNetResult(ref INetResultNotice target)
        {
            target.NetSub = "SetNetResult".GetVar(0);
            target.IsOk = "SetNetResult".GetVar(false);
            target.Result = "SetNetResult".GetVar<GameServerResult>(null);
            target.Send("SetNetResult".GetVar(0), false);
        }

        /// <summary>
        /// Keeps the user's activities that the server listed, and tells the application's observers.
        /// </summary>
        private void UpdateActivity(ref IValueHolder<JSONObject> target)
        {
            var proxy = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>((int)DataProxyType.Application);
            proxy.Activities = target.GetValue();
            proxy.DataChanged();
        }
    }
}
