namespace Jalnera.Game
{
    /// <summary>
    /// The lessons screen (LessonsPage).
    /// </summary>
    public class ApplicationStudyingState : ApplicationViewState
    {
        public ApplicationStudyingState() : base((int)EnumApplicationState.StudyingPage, "LessonsPage", "ui_lessons_page")
        {
        }
    }
}
