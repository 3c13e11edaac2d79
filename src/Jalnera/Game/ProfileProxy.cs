using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    /// <summary>
    /// The player's profile.
    /// </summary>
    public class ProfileProxy : DataProxy
    {
        public ProfileProxy() : base((int)DataProxyType.Profile)
        {
        }
    }
}
