/*
 * Requests are queued as tokens and run by a per-frame hook. OnUpdate first hands finished
 * requests to OnAnswer, then starts every waiting token, and unhooks itself once nothing is
 * waiting or in flight. Send hooks OnUpdate each time, so a request never starts inside the call
 * that queued it.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Networking;

namespace Jalnera.Game
{
    /// <summary>
    /// Sends the requests to the game's server (base URL: the setting GAME_SERVER_URL, else the client
    /// config's "LocalSystem.server_url") as "base URL/action" with the fields, the player's token
    /// with them. An answer { "ret_code", "ret_msg", "data" } with ret_code 0 hands its data to the
    /// success callback; any other answer, or no answer, goes whole to the failure callback. An
    /// expired token also notes the action and sends notice 3082.
    /// </summary>
    public class NetDistributer : Singletons<NetDistributer>
    {
        public const int RET_TOKEN_EXPIRED = 401;
        public const int NOTICE_TOKEN_EXPIRED = 3082;

        /// <summary>
        /// Requests in flight, each paired with its token, kept until isDone.
        /// </summary>
        private List<KeyValuePair<GameHTTPToken, UnityWebRequest>> mSending = new List<KeyValuePair<GameHTTPToken, UnityWebRequest>>();
        /// <summary>
        /// Tokens queued by Send, started on the next update.
        /// </summary>
        private List<GameHTTPToken> mWaiting = new List<GameHTTPToken>();

        public string BaseURL
        {
            get
            {
                // The variable is read on every access, so it overrides the client config whenever
                // it is set.
                return Environment.GetEnvironmentVariable("GAME_SERVER_URL")
                    ?? Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem").GetStringValue("server_url");
            }
        }

        public bool HasToken
        {
            get { return Singletons<PlayerLocalData>.Instance.IsLogined; }
        }

        /// <summary>
        /// The action whose answer said the token expired.
        /// </summary>
        public string TokenExpireAction { get; private set; }

        /// <summary>
        /// The token keeps the caller's list itself, so the access_token that CreateRequest puts
        /// into it shows up in that list too.
        /// </summary>
        public GameHTTPToken SendGET(string action, ref KeyValueList<string, string> getParams, Action<JSONObject> onSuccess, Action<JSONObject> onFailed, bool isWithoutToken = false)
        {
            return Send(new GameHTTPToken { Action = action, GETParam = getParams ?? new KeyValueList<string, string>(), OnSuccess = onSuccess, OnFailed = onFailed, IsWithoutToken = isWithoutToken });
        }

        /// <summary>
        /// POST tokens never set IsWithoutToken, so they always carry the access token once the
        /// player is logged in.
        /// </summary>
        public GameHTTPToken SendPOST(string action, KeyValueList<string, string> getParams, KeyValueList<string, string> postParams, Action<JSONObject> onSuccess, Action<JSONObject> onFailed)
        {
            return Send(new GameHTTPToken { Action = action, GETParam = getParams ?? new KeyValueList<string, string>(), POSTParam = postParams, OnSuccess = onSuccess, OnFailed = onFailed });
        }

        private GameHTTPToken Send(GameHTTPToken token)
        {
            GameUpdater.Instance.Add(OnUpdate);
            mWaiting.Add(token);
            return token;
        }

        private void OnUpdate(int time)
        {
            // Iterates a copy because finished entries are removed from mSending inside the loop.
            foreach (var item in mSending.ToArray())
            {
                if (!item.Value.isDone)
                    continue;
                mSending.Remove(item);
                OnAnswer(item.Key, item.Value);
            }
            // Answers are collected before new requests start, so a request started here is
            // checked for isDone from the next update on.
            foreach (var token in mWaiting.ToArray())
            {
                mWaiting.Remove(token);
                mSending.Add(new KeyValuePair<GameHTTPToken, UnityWebRequest>(token, CreateRequest(token)));
            }
            if (mWaiting.Count == 0 && mSending.Count == 0)
                GameUpdater.Instance.Remove(OnUpdate);
        }

        private UnityWebRequest CreateRequest(GameHTTPToken token)
        {
            // The refresh runs before any field is read, so OnRefresh handlers can still change
            // the parameters.
            token.ParamsCacher?.Refresh();
            // The token goes into the URL parameters, for POST requests as well.
            if (!token.IsWithoutToken && HasToken)
                token.GETParam.Put("access_token", Singletons<PlayerLocalData>.Instance.PlayerInfo.access_token);
            // A trailing slash is trimmed so that exactly one slash joins the base URL and the
            // action, such as base/ plus v1/Mail/getList giving base/v1/Mail/getList.
            var url = new System.Text.StringBuilder(BaseURL.TrimEnd('/')).Append('/').Append(token.Action);
            for (int i = 0; i < token.GETParam.Size; i++)
            {
                string key = token.GETParam.Keys[i];
                // The first field takes '?' and the rest '&', with keys and values escaped; for
                // example, user_id 7 and access_token ab give ?user_id=7&access_token=ab, and a
                // null value is sent as an empty one.
                url.Append(i == 0 ? '?' : '&').Append(Uri.EscapeDataString(key)).Append('=').Append(Uri.EscapeDataString(token.GETParam[key] ?? ""));
            }
            Tester.Instance.Log(TesterNet.Instance, TesterNet.LOG4, url.ToString());
            UnityWebRequest request;
            if (token.POSTParam != null)
            {
                var form = new WWWForm();
                foreach (var key in token.POSTParam.Keys)
                    form.AddField(key, token.POSTParam[key]);
                var httpRequest = new HTTPRequest(url.ToString(), form);
                TesterNet.Instance.LogRequestParams(httpRequest);
                request = UnityWebRequest.Post(httpRequest.URL, httpRequest.FormData);
            }
            else
            {
                // The download buffer is what lets OnAnswer read the response text.
                request = new UnityWebRequest(url.ToString()) { downloadHandler = new DownloadHandlerBuffer() };
            }
            request.SendWebRequest();
            return request;
        }

        private void OnAnswer(GameHTTPToken token, UnityWebRequest request)
        {
            // Network and HTTP errors skip parsing, so answer stays null and the request is
            // handled as a failure.
            JSONObject answer = request.isNetworkError || request.isHttpError ? null : JSONObject.Create(request.downloadHandler.text);
            if (!answer || answer["ret_code"] == null)
            {
                Tester.Instance.Log(TesterNet.Instance, TesterNet.LOG0, request.error, request.url, request.responseCode.ToString());
                // The failure callback receives a built object, such as
                // {"ret_code":404,"ret_msg":"..."}, with the HTTP code and the error text encoded
                // as a JSON string.
                token.OnFailed?.Invoke(JSONObject.Create("{\"ret_code\":" + request.responseCode + ",\"ret_msg\":" + System.Text.Json.JsonSerializer.Serialize(request.error ?? "") + "}"));
                return;
            }
            int retCode = answer.GetIntValue("ret_code");
            if (retCode == 0)
            {
                token.OnSuccess?.Invoke(answer["data"]);
                return;
            }
            // An expired token records the action and sends the notice, then still falls through
            // to the failure callback below.
            if (retCode == RET_TOKEN_EXPIRED)
            {
                TokenExpireAction = token.Action;
                NoticeManagerExtensions.SendByAppoint(NOTICE_TOKEN_EXPIRED);
            }
            token.OnFailed?.Invoke(answer);
        }
    }
}
