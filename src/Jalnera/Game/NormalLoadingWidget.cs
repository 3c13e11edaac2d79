using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The loading mark over the screen: shown from the first Loading until as many Loaded calls came.
    /// </summary>
    public class NormalLoadingWidget : UIWindow
    {
        private static int mLoadingCount;

        public static void Loading()
        {
            mLoadingCount++;
            if (mLoadingCount == 1)
                ViewLoader.CheckUpdateAndOpenView("ui_normal_loading_widget", "NormalLoadingWidget");
        }

        public static void Loaded()
        {
            if (mLoadingCount == 0)
                return;
            mLoadingCount--;
            if (mLoadingCount == 0)
                UIService<UIManager>.Instance.GetView<NormalLoadingWidget>()?.Close();
        }

        /// <summary>
        /// The bundle may come after the loading already ended; then the mark closes at once.
        /// </summary>
        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            if (mLoadingCount == 0)
                Close();
        }

        public override UIShowMode PanelShowMode => UIShowMode.PopUp;
    }
}
