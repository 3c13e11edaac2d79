using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The picture books' screen (PicbookSelectPage); leaving it while the app runs releases the
    /// select page through the page's own ReclaimPicbookSelecPage.
    /// </summary>
    public class ApplicationPictureBookState : ApplicationViewState
    {
        public ApplicationPictureBookState() : base((int)EnumApplicationState.PictureBookPage, "PicbookSelectPage", "ui_picbook_select_page")
        {
        }

        public override void DeinitState()
        {
            if (Singletons<IOCManager>.Instance.IsContainersFinished)
                UIService<UIManager>.Instance.GetView<PicbookSelectPage>()?.ReclaimPicbookSelecPage();
            base.DeinitState();
        }
    }
}
