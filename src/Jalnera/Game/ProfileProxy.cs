using Jalnera.Framework.Interfaces;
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
            UserOverview = new UserOverviewInfo();
        }

        /// <summary>
        /// The user's lessons: bought and given.
        /// </summary>
        public UserOverviewInfo UserOverview { get; private set; }

        /// <summary>
        /// Forgets the signed-out user's profile and tells the observers.
        /// </summary>
        public void OnClearDataInfo()
        {
            UserOverview = new UserOverviewInfo();
            this.DataChanged();
        }
    }
}
