using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The prompt that a game waited too long for the player.
    /// </summary>
    public class CheckTimeOutPage : UIPage
    {
    }
}
