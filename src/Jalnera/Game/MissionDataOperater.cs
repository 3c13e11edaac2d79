using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The current mission's words: the letters of the lesson's group (ProxyEnMissions.ReviewGroupId).
    /// </summary>
    public class MissionDataOperater
    {
        private ProxyEnMissions mMissions;

        public MissionDataOperater(ProxyEnMissions missions)
        {
            mMissions = missions;
        }

        /// <summary>
        /// The group's letters, id and name; the group name is the caller's: the mission's own group
        /// is used.
        /// </summary>
        public KeyValueList<int, string> GetCurGroupWords(string groupName)
        {
            var words = new KeyValueList<int, string>();
            var review = Singletons<AllLettersData>.Instance.GetReviewList((int)EnGameMode.Factory, mMissions.ReviewGroupId, (int)WordFilterType.TrueIdWords);
            foreach (int letterId in review.Keys)
                words.Put(letterId, Singletons<AllLettersData>.Instance.GetLetterData(letterId).letterName);
            return words;
        }
    }
}
