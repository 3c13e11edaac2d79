using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// What the app tells the server of itself: its platform, game, version and channel, from the
    /// client config ("LocalSystem") and the player's version.
    /// </summary>
    public class Services : Singletons<Services>
    {
        private JSONObject LocalSystem
        {
            get { return Singletons<AssetBundlesManager>.Instance.GetClientConfig("LocalSystem"); }
        }

        public int DeviceOS { get { return LocalSystem.GetIntValue("device_os"); } }
        public int CurrentGameID { get { return LocalSystem.GetIntValue("game_id"); } }
        public string Channel { get { return LocalSystem.GetStringValue("channel"); } }
        public bool IsRelease { get { return LocalSystem.GetBoolValue("is_release"); } }
        public string AppVersion { get { return Application.version; } }
    }
}
