namespace Jalnera.Game
{
    /// <summary>
    /// The ids of the English missions' config tables.
    /// </summary>
    public static class EnMissionCfg
    {
        public const int Activity = 12;
        public const int LetterData = 15;
    }
}
