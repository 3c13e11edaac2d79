using System;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// One request to the game's server: its action, its GET and POST fields and its callbacks.
    /// NetDistributer sends it on the next update, after ParamsCacher has refreshed its fields.
    /// </summary>
    public class GameHTTPToken
    {
        public string Action;
        public KeyValueList<string, string> GETParam;
        public KeyValueList<string, string> POSTParam;
        public Action<JSONObject> OnSuccess;
        public Action<JSONObject> OnFailed;
        public bool IsWithoutToken;
        public NetParamsCacher ParamsCacher;
    }
}
