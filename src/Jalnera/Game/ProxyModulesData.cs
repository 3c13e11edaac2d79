using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The data of the app's modules and their config tables.
    /// </summary>
    public class ProxyModulesData : DataProxy
    {
        public const int WORD_CARDS = 25;
        public const string WORD_CARD_CONTENT = "WordCard";

        public ProxyModulesData() : base((int)DataProxyType.Modules)
        {
        }

        /// <summary>
        /// The lesson level the player chose.
        /// </summary>
        public int CurrentLevelId { get; set; }

        /// <summary>
        /// The picture book being read, and whether the select page opens for the first time.
        /// </summary>
        public PicBookHeaderdata PicbookData { get; private set; }
        public bool IsPicbookSelectFristOpen { get; set; } = true;

        public PicBookHeaderdata SetPicbookData(int bookIndex)
        {
            return PicbookData = new PicBookHeaderdata { bookType = bookIndex };
        }

        /// <summary>
        /// The category and the cards of the word-card game to play.
        /// </summary>
        public int WordCardGameTypeID { get; private set; }
        public List<string> WordCardGameCards { get; private set; }

        /// <summary>
        /// The names of the word cards the player owns (table WORD_CARDS).
        /// </summary>
        public List<string> GetWordCardIdList()
        {
            return GetWordCards(false);
        }

        /// <summary>
        /// The new content of that kind the player has not seen: for "WordCard", the owned cards
        /// marked new.
        /// </summary>
        public List<string> GetNewContentData(string contentType)
        {
            if (contentType != WORD_CARD_CONTENT)
                return new List<string>();
            List<string> seen = Singletons<PlayerLocalData>.Instance.PlayerInfo.seen_word_cards;
            return GetWordCards(true).FindAll(name => !seen.Contains(name));
        }

        public void SetWordCardGameInfo(int typeID, ref List<string> cards)
        {
            WordCardGameTypeID = typeID;
            WordCardGameCards = cards;
        }

        /// <summary>
        /// The new cards were seen: they are new no more.
        /// </summary>
        public void RemoveOldWordCardData(List<string> seenCards)
        {
            PlayerLocalData data = Singletons<PlayerLocalData>.Instance;
            foreach (var name in seenCards)
                if (!data.PlayerInfo.seen_word_cards.Contains(name))
                    data.PlayerInfo.seen_word_cards.Add(name);
            data.Save();
        }

        private List<string> GetWordCards(bool isOnlyNew)
        {
            var names = new List<string>();
            JSONObject table = GetTabelModel(WORD_CARDS).Source;
            for (int i = 0; i < table.Count; i++)
                if (!isOnlyNew || table[i].GetBoolValue("is_new"))
                    names.Add(table[i].GetStringValue("card_name"));
            return names;
        }
    }
}
