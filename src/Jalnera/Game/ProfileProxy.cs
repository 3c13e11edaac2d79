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
        /// True for a VIP, who has every book and lesson.
        /// </summary>
        public bool HasVipPermissions { get; set; }

        /// <summary>
        /// The child the app is used for; the child's own records are kept under it.
        /// </summary>
        public string ChildID { get; set; } = string.Empty;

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
