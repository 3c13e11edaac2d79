using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The player's fields that net requests carry.
    /// </summary>
    public class ProfileNetParam
    {
        public string UserID;

        public static ProfileNetParam CreateFromProfile()
        {
            return new ProfileNetParam { UserID = Singletons<PlayerLocalData>.Instance.PlayerInfo.user_id };
        }
    }
}
