using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// A request for the net command: its action, its fields, whether to send, and its callbacks.
    /// </summary>
    public interface INetSendNotice : ICommandParam
    {
        string Action { get; set; }
        KeyValueList<string, string> GETParam { get; set; }
        bool IsSend { get; set; }
        Action<JSONObject> OnSuccess { get; set; }
        Action<JSONObject> OnFailed { get; set; }
    }
}
