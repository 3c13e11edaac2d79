using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// Asks the game whether the next one may load; Value runs when it may.
    /// </summary>
    public class OpenLoadNotice : CommonValueNotice<System.Action>
    {
    }
}
