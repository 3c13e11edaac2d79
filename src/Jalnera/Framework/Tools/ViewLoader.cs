using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using Jalnera.Game;
using System;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// Opens a UI view by its bundle key ("ui_xxx" is the bundle ui/ui_xxx.ab): UIManager loads the
    /// bundle with its dependencies when it is not loaded yet, then opens the view, and the callback
    /// gets the notice of the open view.
    /// </summary>
    public static class ViewLoader
    {
        public static void CheckUpdateAndOpenView(string abKey, string uiName, Action<INotice> onOpened = null, bool isCheckUpdate = true, object sender = null)
        {
            CheckUpdateAndOpenView(UIArg.CreateArg(uiName, Consts.GetUIABName(abKey, true), onOpened), abKey, uiName, sender);
        }

        public static void CheckUpdateAndOpenView(IUIEventArg arg, string abKey, string uiName, object sender = null)
        {
            if (string.IsNullOrEmpty(arg.UIName))
                arg.UIName = uiName;
            if (string.IsNullOrEmpty(arg.UIABName))
                arg.UIABName = Consts.GetUIABName(abKey, true);
            UIService<UIManager>.Instance.OpenUI(sender, arg);
        }
    }
}
