namespace Jalnera.Game
{
    /// <summary>
    /// How the letters to review are chosen.
    /// </summary>
    public enum EnGameMode
    {
        Factory = 1
    }
}
