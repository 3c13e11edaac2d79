namespace Jalnera.Framework.UI
{
    /// <summary>
    /// A page of the game's own screens.
    /// </summary>
    public class GameUIPage : UIPage
    {
    }
}
