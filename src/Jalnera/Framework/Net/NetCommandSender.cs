using System;
using System.Collections.Generic;
using Jalnera.Framework.Tools;
using Jalnera.Game;

namespace Jalnera.Framework.Net
{
    /// <summary>
    /// Builds a net command's request (action, GET and POST fields) and sends it; each answer comes
    /// back to the command with the sub-command that asked for it.
    /// </summary>
    public class NetCommandSender
    {
        private KeyValueList<string, string> mGETFields = new KeyValueList<string, string>();
        private KeyValueList<string, string> mPOSTFields;
        private Action<bool, JSONObject> mOnResult;
        private Dictionary<JSONObject, int> mResultSubs = new Dictionary<JSONObject, int>();

        public NetCommandSender(Action<bool, JSONObject> onResult)
        {
            mOnResult = onResult;
        }

        public string Action { get; set; }

        public void AddFieldGET(string key, string value)
        {
            mGETFields.Put(key, value);
        }

        public void AddFieldPOST(string key, string value)
        {
            if (mPOSTFields == null)
                mPOSTFields = new KeyValueList<string, string>();
            mPOSTFields.Put(key, value);
        }

        /// <summary>
        /// Sends the request built so far, when it has an action, then starts a new one.
        /// </summary>
        public void CheckAndSendRequest(int sub)
        {
            if (string.IsNullOrEmpty(Action))
            {
                Tester.Instance.Log(-1, "warning: a net command sent no request: no action for sub " + sub);
            }
            else
            {
                Action<JSONObject> success = res => OnResult(true, res, sub);
                Action<JSONObject> failed = res => OnResult(false, res, sub);
                NetDistributer distributer = Singletons<NetDistributer>.Instance;
                if (mPOSTFields == null)
                    distributer.SendGET(Action, ref mGETFields, success, failed);
                else
                    distributer.SendPOST(Action, mGETFields, mPOSTFields, success, failed);
            }
            Action = null;
            mGETFields = new KeyValueList<string, string>();
            mPOSTFields = null;
        }

        /// <summary>
        /// The sub-command whose request the answer is for.
        /// </summary>
        public int GetNetTaskFromServerResult(ref JSONObject result)
        {
            int sub;
            return result != null && mResultSubs.TryGetValue(result, out sub) ? sub : -1;
        }

        private void OnResult(bool isOk, JSONObject result, int sub)
        {
            result = result ?? JSONObject.Create("null");
            mResultSubs[result] = sub;
            mOnResult(isOk, result);
            mResultSubs.Remove(result);
        }
    }
}
