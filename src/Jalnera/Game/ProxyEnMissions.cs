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

        /// <summary>
        /// The mission being played: its letters (ids, and the letter table's true ids), review
        /// group, game kind and theme, its game's bundle, and the stars of its lesson (won, total).
        /// </summary>
        public string[] Words { get; set; } = new string[0];
        public string[] TrueWords { get; set; } = new string[0];
        public int ReviewGroupId { get; set; }
        public int GameType { get; set; }
        public int VideoGameTheme { get; set; } = (int)EnGameThemeID.Farm;
        public string CurGameABName { get; set; }
        public int CurLessonStarNum { get; set; }
        public int CurLessonTotalStar { get; set; }

        /// <summary>
        /// The mission's current word; a new island starts with none.
        /// </summary>
        public string CurrentWord { get; set; }

        public void ResetCurrentWord()
        {
            CurrentWord = null;
        }

        public MissionDataOperater MissionDataOperater
        {
            get { return new MissionDataOperater(this); }
        }
    }
}
