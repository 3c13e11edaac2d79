namespace Jalnera.Game
{
    public static class PathUtils
    {
        /// <summary>
        /// The key of a resource's record among the player's own (downloaded) resources.
        /// </summary>
        public static string GetResVersionPrivKey(bool isConfig, string resName)
        {
            return (isConfig ? "conf/" : "res/") + resName;
        }
    }
}
