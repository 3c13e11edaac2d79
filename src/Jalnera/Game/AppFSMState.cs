namespace Jalnera.Game
{
    /// <summary>
    /// The app's screens as the lessons page names them (EnumApplicationState).
    /// </summary>
    public enum AppFSMState
    {
        Menu = EnumApplicationState.MainestPage
    }
}
