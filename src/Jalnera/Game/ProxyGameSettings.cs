using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    /// <summary>
    /// The game's settings.
    /// </summary>
    public class ProxyGameSettings : DataProxy
    {
        public ProxyGameSettings() : base((int)DataProxyType.GameSettings)
        {
        }
    }
}
