namespace Jalnera.Game
{
    /// <summary>
    /// The ids of the English missions' config tables.
    /// </summary>
    public static class EnMissionCfg
    {
        public const int Activity = 12;
        public const int LetterData = 15;
        public const int Levels = 32;
        public const int Lessons = 33;
        public const int LessonSetting = 34;
    }
}
