namespace Jalnera.Game
{
    /// <summary>
    /// The mini-games' themes, each with its music.
    /// </summary>
    public enum EnGameThemeID
    {
        Farm = 1,
        Magic = 2,
        Sea = 3,
        Zoon = 4
    }
}
