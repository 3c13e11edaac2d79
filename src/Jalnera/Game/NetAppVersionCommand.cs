using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using System;

namespace Jalnera.Game
{
    /// <summary>
    /// Net app version command.
    /// </summary>
    public class NetAppVersionCommand : Command
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        public override int Name
        {
            get
            {
                return 1028;
            }
        }

        /// <summary>
        /// Item to check new App version
        /// </summary>
        public const int SUB_CHECK_APP_VERSION = 0;

        /// <summary>
        /// Item to update App version
        /// </summary>
        public const int SUB_UPDATE_APP = 1;

        /// <summary>
        /// Gets or sets the server app version.
        /// </summary>
        /// <value>The server app version.</value>
        public static string ServerAppVersion { get; private set; }

        private string mNewerAppURL = string.Empty;

        /// <summary>
        /// 是否在检测到空token时自动获取token
        /// </summary>
        [SerializeField]
        [Tooltip("是否在检测到空token时自动获取token")]
        private bool m_GetNewTokenAfterTokenEmpty;

        /// <summary>
        /// The completion.
        /// </summary>
        private Action mCompletion;

        /// <summary>
        /// Cached on first Execute, which SendNetRequest needs.
        /// </summary>
        private NetDistributer mNetDistributer;

        /// <summary>
        /// Executes the specified param.
        /// </summary>
        /// <param name="param">Parameter.</param>
        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            if (mNetDistributer == null)
            {
                mNetDistributer = Singletons<NetDistributer>.Instance;
            }
            IResVersionNetNotice notice = param as IResVersionNetNotice;
            // Cast with "as"; a param that is not an IResVersionNetNotice throws here.
            SendNetRequest(param.SubCommand, notice.Completion);
        }

        /// <summary>
        /// Sends the net request.
        /// </summary>
        /// <param name="subCommand">Sub command.</param>
        private void SendNetRequest(int subCommand, Action completion)
        {
            string action = string.Empty;
            Services services = Singletons<Services>.Instance;
            KeyValueList<string, string> getParams = new KeyValueList<string, string>();
            switch (subCommand)
            {
                case SUB_CHECK_APP_VERSION:
                    // Handler for 3082 is added before the version request so a token expiry
                    // during it can clear user data.
                    IOCExtensions.AddNotices(OnGetNewToken);

                    action = "v1/Version/getAppVersionIsUpdate";
                    getParams.Put("app_type", services.DeviceOS + string.Empty);
                    getParams.Put("version_code", services.AppVersion);
                    getParams.Put("channel", services.Channel);
                    getParams.Put("subject", services.CurrentGameID + string.Empty);
                    break;
                case SUB_UPDATE_APP:
                    // After opening the URL, a GET is still sent below with an empty action and no
                    // params.
                    UpdateApplication();
                    break;
            }

            // Only the latest completion is kept; an earlier request's completion is overwritten.
            mCompletion = completion;
            var request = mNetDistributer.SendGET(action, ref getParams, OnGetSuccess, OnGetFailed);
            request.ParamsCacher = new NetParamsCacher(request);
            //回调再刷新参数
            request.ParamsCacher.OnRefresh += RefreshNetAppVersionParams;
        }

        /// <summary>
        /// Refreshs net app version parameters.
        /// </summary>
        /// <param name="request">Request.</param>
        private void RefreshNetAppVersionParams(GameHTTPToken request)
        {
            var getParams = request.GETParam;
            Services services = Singletons<Services>.Instance;
            getParams.Put("app_type", services.DeviceOS + string.Empty);
            getParams.Put("version_code", services.AppVersion);
            getParams.Put("channel", services.Channel);
            getParams.Put("subject", services.CurrentGameID + string.Empty);
            Debug.Log("refresh params");
        }

        /// <summary>
        /// Updates the application.
        /// </summary>
        private void UpdateApplication()
        {
            Application.OpenURL(mNewerAppURL);
        }

        /// <summary>
        /// [回调]Raises the get success event.
        /// </summary>
        /// <param name="data">Data.</param>
        private void OnGetSuccess(JSONObject data)
        {
            GetAppVersionUpdate result = JsonUtility.FromJson<GetAppVersionUpdate>(data.ToString());
            // Taken from every reply, so SUB_UPDATE_APP opens the URL from the most recent check.
            mNewerAppURL = result.resource_url;
            if (!string.IsNullOrEmpty(result.version_code))
            {
                ServerAppVersion = result.version_code;
            }

            // With a forced update the alert opens and mCompletion is neither called nor cleared.
            if (HasNewestApp(ref result))
            {
                string tips = Singletons<LocalsManager>.Instance.Language("update_new_version_app");
                UIUtils.OpenAlert(string.Empty, tips, OnMessageBoxClose);
            }
            else
            {
                // 回调代码
                if (mCompletion != null)
                {
                    SetAppRunMode(ref result);
                    // 已经移动到这里来处理TOKEN的问题，app到ktv-web的要求改变，需要确保token可以传过去
                    if (!WillUptateToken())
                    {
                        mCompletion();
                    }
                    mCompletion = null;
                }
            }
        }

        /// <summary>
        /// Raises the message box close event.
        /// </summary>
        /// <param name="param">Parameter.</param>
        private void OnMessageBoxClose(string param)
        {
            JSONObject message = JSONObject.Create(param);
            int selectCode = message.GetIntValue("select_code");
            // A select code of 0 or less, or missing, means the update was declined.
            if (selectCode <= 0)
            {
                return;
            }
            UpdateApplication();
        }

        /// <summary>
        /// Wills the uptate token.
        /// </summary>
        /// <returns><c>true</c>, if uptate token was willed, <c>false</c> otherwise.</returns>
        private bool WillUptateToken()
        {
            string token = Singletons<PlayerLocalData>.Instance.PlayerInfo.access_token;
            // True only when the option is on and neither local data nor the distributer has a
            // token.
            bool willUpdateFirstToken = m_GetNewTokenAfterTokenEmpty
                                        && string.IsNullOrEmpty(token)
                                        && !Singletons<NetDistributer>.Instance.HasToken;
            if (willUpdateFirstToken)
            {
                "SetNetResult".Var(0).Var(false).VarEmpty<GameServerResult>()
                    .Var(2029).VarEnd<INetResultNotice>("NetResultNotice");
            }
            return willUpdateFirstToken;
        }

        /// <summary>
        /// Sets the app run mode.
        /// </summary>
        /// <param name="result">Result.</param>
        private void SetAppRunMode(ref GetAppVersionUpdate result)
        {
            if (result.version_code != null)
            {
                // int.Parse throws if either version is not a plain integer, for example "1.2.0".
                int serverVersion = int.Parse(result.version_code);
                int localVersion = int.Parse(Singletons<Services>.Instance.AppVersion);
                // IsExamine is set only when the server version is higher than the local one.
                if (serverVersion > localVersion)
                {
                    Singletons<LocalsManager>.Instance.IsExamine = true;
                }
                else
                {
                    Singletons<LocalsManager>.Instance.IsExamine = false;
                }
            }
        }

        /// <summary>
        /// Determines whether this instance has newest application the specified result.
        /// </summary>
        /// <returns><c>true</c> if this instance has newest application the specified result; otherwise, <c>false</c>.</returns>
        /// <param name="result">Result.</param>
        private bool HasNewestApp(ref GetAppVersionUpdate result)
        {
            // Needs all three: an update flag, forced upgrade "1" and a version different from
            // Application.version, which is compared as a string.
            return result.is_update
            && result.force_upgrade == "1"
            && result.version_code != Application.version;
        }

        /// <summary>
        /// Raises the get failed event.
        /// </summary>
        /// <param name="result">Result.</param>
        private void OnGetFailed(JSONObject result) { }

        /// <summary>
        /// Raises the get new token event.
        /// </summary>
        /// <param name="param">Parameter.</param>
        [RegisterNotification(NetDistributer.NOTICE_TOKEN_EXPIRED, true)]
        private void OnGetNewToken(ref INotice param)
        {
            // Handles only an expiry from the version check itself; other expiries are ignored.
            if (Singletons<NetDistributer>.Instance.TokenExpireAction == "v1/Version/getAppVersionIsUpdate")
            {
                var playerLocate = Singletons<PlayerLocalData>.Instance;
                var dataProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile);
                if (dataProxy != null)
                {
                    playerLocate?.CleanUserInfos(dataProxy.OnClearDataInfo);
                }
                else
                {
                    // With no profile proxy yet, clearing waits for game data init (2025).
                    playerLocate?.CleanUserInfos(WillClearUserData);
                }
            }
        }

        /// <summary>
        /// Wills the clear user data.
        /// </summary>
        private void WillClearUserData()
        {
            IOCExtensions.AddNotices(OnGameDataInited);
        }

        /// <summary>
        /// Raises the game data inited event.
        /// </summary>
        /// <param name="param">Parameter.</param>
        [RegisterNotification(2025, true)]
        private void OnGameDataInited(ref INotice param)
        {
            var dataProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile);
            dataProxy.OnClearDataInfo();
        }
    }
}
