using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// All letters of the letter table (EnMissionCfg.LetterData), and the player's score of each word
    /// sound.
    /// </summary>
    public class AllLettersData : Singletons<AllLettersData>
    {
        private KeyValueList<int, LetterData> mLetters;
        private KeyValueList<int, int> mWsScores = new KeyValueList<int, int>();

        /// <summary>
        /// Reads the letters from the table; rows: id, letter_name, ws_ids, review_group_id.
        /// </summary>
        public void Init()
        {
            mLetters = new KeyValueList<int, LetterData>();
            ModelConfigBase table = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.E_Proxy_EnMissions).GetTabelModel(EnMissionCfg.LetterData);
            for (int i = 0, count = table == null ? 0 : table.Source.Count; i < count; i++)
            {
                JSONObject row = table.Source[i];
                var letter = new LetterData
                {
                    letterId = row.GetIntValue("id"),
                    letterName = row.GetStringValue("letter_name"),
                    reviewGroupId = row.GetIntValue("review_group_id")
                };
                JSONObject wsIds = row["ws_ids"];
                for (int j = 0; wsIds && j < wsIds.Count; j++)
                    letter.wsIds.Add((int)wsIds[j].i);
                mLetters[letter.letterId] = letter;
            }
        }

        /// <summary>
        /// The letter of that id, or null; the table is read on first use.
        /// </summary>
        public LetterData GetLetterData(int letterId)
        {
            if (mLetters == null)
                Init();
            return mLetters[letterId];
        }

        /// <summary>
        /// The letters of the review group, each with its word sounds, in table order. The game mode
        /// and the word filter are the caller's: every letter of the group is listed.
        /// </summary>
        public KeyValueList<int, List<int>> GetReviewList(int gameMode, int reviewGroupId, int filterType)
        {
            if (mLetters == null)
                Init();
            var reviewList = new KeyValueList<int, List<int>>();
            foreach (int letterId in mLetters.Keys)
                if (mLetters[letterId].reviewGroupId == reviewGroupId)
                    reviewList.Put(letterId, mLetters[letterId].wsIds);
            return reviewList;
        }

        public int GetWsScore(int wsId)
        {
            return mWsScores[wsId];
        }

        public void SetWsScore(int wsId, int score)
        {
            mWsScores[wsId] = score;
        }
    }
}
