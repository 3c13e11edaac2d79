using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The game's settings; the volumes start at those saved with the player's data.
    /// </summary>
    public class ProxyGameSettings : DataProxy
    {
        public ProxyGameSettings() : base((int)DataProxyType.GameSettings)
        {
        }

        public float MusicVolume { get; set; } = Singletons<PlayerLocalData>.Instance.PlayerInfo.music_vol;
        public float SoundVolume { get; set; } = Singletons<PlayerLocalData>.Instance.PlayerInfo.sound_vol;
    }
}
