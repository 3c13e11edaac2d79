using System;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// A resource as the app was packed with it: its name, path and version, whether it is loaded
    /// with the app's first update and whether it was deleted.
    /// </summary>
    [Serializable]
    public class ResVersion
    {
        public string resource_name;
        public string dir;
        public string version_code;
        public bool isAutoLoadUpdate;
        public bool isDelete;
        public string localKey;

        /// <summary>
        /// The record of a resource the packed config does not know, added to it.
        /// </summary>
        public static ResVersion GetNewResVersion(ref IResVersionInfo info, ref ResVersionConfig config)
        {
            var version = new ResVersion { resource_name = info.ResourceName, dir = info.ResourceDir, version_code = info.VersionCode };
            config.versions.Add(version);
            return version;
        }
    }
}
