using System;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// A resource as the server lists it: name, path (art bundles under "AB_Res/res/"), version and
    /// whether it updates itself at start-up.
    /// </summary>
    [Serializable]
    public class ResVersionInfo : IResVersionInfo
    {
        public string resource_name;
        public string resource_dir;
        public string version_code;
        public bool is_auto_update;
        public bool isConfig;

        public string ResourceName { get { return resource_name; } }
        public string ResourceDir { get { return resource_dir; } }
        public string VersionCode { get { return version_code; } }
        public bool IsAutoUpdate { get { return is_auto_update; } }
        public bool IsConfigFile { get { return isConfig; } }
        public bool IsNeedDynamicUpdate { get; set; }
    }
}
