using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// A resource loaded at start-up: a config bundle, the bundle tree's manifest, or a bundle by name.
    /// </summary>
    public class PreloadItem
    {
        public enum LoadType
        {
            CONFIG_ASSET_BUNDLE,
            TREE_ASSET_BUNDLE,
            OLD_ASSET_BUNDLE
        }

        public LoadType loadType;
        public string resName;

        /// <summary>
        /// Adds the name the server's version list gives the resource (its file name) to the list.
        /// </summary>
        public void CheckAndFillToPreloadList(ref List<string> names)
        {
            string name = resName.SplitToResVersionName(true);
            if (!names.Contains(name))
                names.Add(name);
        }
    }
}
