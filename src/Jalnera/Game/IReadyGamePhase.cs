namespace Jalnera.Game
{
    /// <summary>
    /// The phase of a game that gets it ready for the player.
    /// </summary>
    public interface IReadyGamePhase
    {
    }
}
