using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The main screen (MainestPage); it stays under the screens opened from it, and shows its top
    /// bar again when it is back.
    /// </summary>
    public class ApplicationMainestState : ApplicationViewState
    {
        public ApplicationMainestState() : base((int)EnumApplicationState.MainestPage, "MainestPage", "ui_mainest_page", true)
        {
        }

        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            if (UIService<UIManager>.Instance.GetView<MainestPage>() != null)
                "ChangeTopicsWithUI".Var("MainestPage").VarEnd();
        }
    }
}
