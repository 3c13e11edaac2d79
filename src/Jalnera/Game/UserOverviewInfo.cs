using System;

namespace Jalnera.Game
{
    /// <summary>
    /// The user's lessons as the server counts them: bought, and given as rewards.
    /// </summary>
    [Serializable]
    public class UserOverviewInfo
    {
        public int course_total;
        public int reward_count;
    }
}
