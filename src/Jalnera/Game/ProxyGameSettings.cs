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

        public float MusicVolume { get; set; } = 1f;
        public float SoundVolume { get; set; } = 1f;
    }
}
