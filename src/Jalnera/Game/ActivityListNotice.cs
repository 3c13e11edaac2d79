using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Notices;
using System;

namespace Jalnera.Game
{
    /// <summary>
    /// Activity list notice.
    /// </summary>
    public class ActivityListNotice : Notice
    {
        public string ActivityType;

        /// <summary>
        /// Stored here but never called by this class.
        /// </summary>
        public Action<JSONObject> Completion;

        /// <summary>
        /// Sends the get store info.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="completion">Completion.</param>
        public void SendGetStoreInfo(string type, Action<JSONObject> completion = null)
        {
            ActivityType = type;
            Completion = completion;

            // Sends through command 1053 with sub 1, that is NetActivityCommand's
            // SUB_ADD_ACTIVITY, so despite its name this adds an activity.
            Call(
                AppStartContainer.NET_CONTROLLER,
                1053,
                NetActivityCommand.SUB_ADD_ACTIVITY);
        }
    }
}
