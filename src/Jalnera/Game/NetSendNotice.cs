/*
 * Carries a request to send: its action, URL parameters and success and failure callbacks, plus an
 * IsSend flag; Purge resets every field so a reused notice starts empty.
 */
using System;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class NetSendNotice : Notice, INetSendNotice
    {
        public string Action { get; set; }
        public KeyValueList<string, string> GETParam { get; set; }
        public bool IsSend { get; set; }
        public Action<JSONObject> OnSuccess { get; set; }
        public Action<JSONObject> OnFailed { get; set; }

        protected override void Purge()
        {
            base.Purge();
            Action = null;
            GETParam = null;
            IsSend = false;
            OnSuccess = OnFailed = null;
        }
    }
}
