using Jalnera.Game;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    /// <summary>
    /// The phase of video game 2 that holds its variant's resources.
    /// </summary>
    public class VideoGame2ResPhase : GamePhase
    {
    }
}
