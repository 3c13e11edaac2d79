namespace Jalnera.Game
{
    /// <summary>
    /// The main screen (MainestPage).
    /// </summary>
    public class ApplicationMainestState : ApplicationViewState
    {
        public ApplicationMainestState() : base((int)EnumApplicationState.MainestPage, "MainestPage", "ui_mainest_page")
        {
        }
    }
}
