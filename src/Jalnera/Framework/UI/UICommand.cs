/*
 * Runs the UI command for an IUINotice and hands its sub-command to UIManager: open, close or
 * release the view the notice names. A parameter that is not an IUINotice is dropped after the
 * base Execute runs, and an unknown sub-command does nothing.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Game;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// The UI command (-3001, controller 102) that UINotice.Call reaches: it opens, closes or releases
    /// the view the notice names.
    /// </summary>
    public class UICommand : Command
    {
        public const int SUB_OPEN_UI = 0;
        public const int SUB_CLOSE_UI = 1;
        public const int SUB_RELEASE_UI = 2;

        public override int Name
        {
            get { return -3001; }
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            IUINotice notice = param as IUINotice;
            if (notice == null)
                return;
            UIManager manager = UIService<UIManager>.Instance;
            switch (param.SubCommand)
            {
                case SUB_OPEN_UI:
                    // A UINotice's own argument is used when it is set; otherwise a new pooled
                    // UIArg is built from the notice's name and bundle.
                    IUIEventArg arg = (notice as UINotice)?.UIArg ?? UIArg.CreateArg(notice.UIName, notice.AssetBundleName);
                    manager.OpenUI(notice, arg);
                    notice.View = manager.GetView<IView>(notice.UIName, false);
                    break;
                case SUB_CLOSE_UI:
                    // Only an open view is closed; a closed view or an unknown name does nothing.
                    manager.GetView<IView>(notice.UIName, true)?.Close(notice);
                    break;
                case SUB_RELEASE_UI:
                    manager.ReleaseUI(notice.UIName);
                    break;
            }
        }
    }
}
