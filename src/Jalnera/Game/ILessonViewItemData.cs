namespace Jalnera.Game
{
    /// <summary>
    /// A lesson as its card asks about it: its name and place, and whether it can be learned.
    /// </summary>
    public interface ILessonViewItemData
    {
        bool ShouldLearn();
        bool ShouldDirectLearn();
        string GetLessonName();
        int GetLessonLevel();
        int GetLessonSortID();
    }
}
