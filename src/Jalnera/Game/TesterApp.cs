using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The app's start-up logs and its editor-only checks (none run in the player).
    /// </summary>
    public class TesterApp : Singletons<TesterApp>
    {
        /// <summary>
        /// In the editor a resource may skip its version check; in the player none does.
        /// </summary>
        public void CheckWillIgnoreVersoinForEditor(ref string curVersion, ref IResVersionInfo info, ref ResVersion version, ref bool willAutoReturn)
        {
            willAutoReturn = false;
        }

        public void CheckAndLogResVersionCountIsEmpty(ref List<JSONObject> list)
        {
            Tester.Instance.Log(-1, list == null || list.Count == 0, "warning: the server lists no resource versions.");
        }

        public void LogResUpdateFailed()
        {
            Tester.Instance.Log(-1, "error: resource versions not got from the server.");
        }
    }
}
