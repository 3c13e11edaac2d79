namespace Jalnera.Game
{
    /// <summary>
    /// How many letters a review keeps.
    /// </summary>
    public enum WordFilterType
    {
        TrueIdWords = 4
    }
}
