using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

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
        /// Whether the map shows its day look, and the time left to the user's lessons.
        /// </summary>
        public bool IsDaytime { get; set; } = true;
        public float ResidueTime { get; set; }

        /// <summary>
        /// The lessons the user has taken, and whether no lessons were bought yet.
        /// </summary>
        public int hasTakedLessonNum { get; set; }
        public bool IsFirstTimeBuyLesson { get; set; } = true;

        /// <summary>
        /// The child the app is used for; the child's own records are kept under it.
        /// </summary>
        public string ChildID { get; set; } = string.Empty;

        /// <summary>
        /// The child's nickname, gender ("1" a boy), age range and avatar.
        /// </summary>
        public string ChildNickName { get; set; }
        public string ChildGender { get; set; }
        public string AgeRange { get; set; }
        public Sprite Header { get; set; }

        /// <summary>
        /// Tells the receiver whether the user is logged in.
        /// </summary>
        public void AddLoginStatuReceiver(INetLoginStatuReceiver receiver)
        {
            receiver.LoginedStatuReceiver = Singletons<PlayerLocalData>.Instance.IsLogined;
        }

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
