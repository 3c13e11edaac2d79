namespace Jalnera.Game
{
    /// <summary>
    /// The app's screens, the states of ApplicationStateMachine.
    /// </summary>
    public enum EnumApplicationState
    {
        Undefined = 0,
        MainestPage = 1,
        StudyingPage = 2,
        WordsCardPage = 3,
        EnglishSongsPage = 4,
        PictureBookPage = 5,
        ParentsCenterPage = 6,
        LittleOHomePage = 7,
        Transition = 8
    }
}
