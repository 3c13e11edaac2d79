namespace Jalnera.Game
{
    /// <summary>
    /// A part that the profile tells whether the user is logged in.
    /// </summary>
    public interface INetLoginStatuReceiver
    {
        bool LoginedStatuReceiver { get; set; }
    }
}
