using System;

namespace Jalnera.Game
{
    /// <summary>
    /// The server's answer to the app version check.
    /// </summary>
    [Serializable]
    public class GetAppVersionUpdate
    {
        public bool is_update;
        public string force_upgrade;
        public string version_code;
        public string resource_url;
    }
}
