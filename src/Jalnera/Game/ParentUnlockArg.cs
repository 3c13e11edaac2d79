using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The open argument of the parent gate (ParentUnlockPage).
    /// </summary>
    public class ParentUnlockArg : UIArg
    {
        public ParentUnlockArg()
        {
            UIName = "ParentUnlockPage";
            UIABName = Consts.GetUIABName("ui_parent_unlock_page", true);
        }
    }
}
