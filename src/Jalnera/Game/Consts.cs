namespace Jalnera.Game
{
    /// <summary>
    /// Names shared by the app.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The id of the English missions' data proxy.
        /// </summary>
        public const int E_Proxy_EnMissions = (int)DataProxyType.EnvelopMission;

        /// <summary>
        /// The notices of a login (2012) and of the timeline stopping or going on (2065).
        /// </summary>
        public const int N_START_LOGIN = 2012;
        public const int N_STOP_TIMELINE = 2065;

        /// <summary>
        /// The folder of the UI bundles.
        /// </summary>
        private const string UI_AB_DIR = "ui/";

        /// <summary>
        /// The bundle name of a UI view: "ui/name", with the ".ab" tail when asked.
        /// </summary>
        public static string GetUIABName(string name, bool isTailWithDotAB = false)
        {
            return UI_AB_DIR + (isTailWithDotAB ? TailWithDotAB(name) : name);
        }

        /// <summary>
        /// The name with the ".ab" tail, added when it is missing.
        /// </summary>
        public static string TailWithDotAB(string name)
        {
            return name.EndsWith(".ab") ? name : name + ".ab";
        }
    }
}
