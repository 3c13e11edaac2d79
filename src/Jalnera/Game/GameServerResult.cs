namespace Jalnera.Game
{
    /// <summary>
    /// What a net command makes of a server answer; the commands here hand on the answer itself.
    /// </summary>
    public class GameServerResult
    {
    }
}
