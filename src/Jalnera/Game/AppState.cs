namespace Jalnera.Game
{
    /// <summary>
    /// The app's screens as the picture-book pages name them (EnumApplicationState).
    /// </summary>
    public enum AppState
    {
        MainestEntranceState = EnumApplicationState.MainestPage
    }
}
