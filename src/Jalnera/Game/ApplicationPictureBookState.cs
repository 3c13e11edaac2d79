namespace Jalnera.Game
{
    /// <summary>
    /// The picture books' screen (PicbookSelectPage).
    /// </summary>
    public class ApplicationPictureBookState : ApplicationViewState
    {
        public ApplicationPictureBookState() : base((int)EnumApplicationState.PictureBookPage, "PicbookSelectPage", "ui_picbook_select_page")
        {
        }
    }
}
