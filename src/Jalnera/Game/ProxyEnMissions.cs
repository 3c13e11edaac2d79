using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    /// <summary>
    /// The English missions (lessons and their games) and their config tables.
    /// </summary>
    public class ProxyEnMissions : DataProxy
    {
        public ProxyEnMissions() : base((int)DataProxyType.EnvelopMission)
        {
            IsSpeakEnglish = true;
        }

        /// <summary>
        /// The narration's language: English, else Chinese.
        /// </summary>
        public bool IsSpeakEnglish { get; set; }

        /// <summary>
        /// The lesson the player learns next.
        /// </summary>
        public int CurrentLessonID { get; set; }
    }
}
