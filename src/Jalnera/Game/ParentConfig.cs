/*
 * Loads five module tables from the modules data proxy into dictionaries keyed by id, then serves
 * them back by id: root entries, sections, entries, nested entries and localized strings. Init
 * must run before any getter or the indexer is used, because the constructor only creates empty
 * dictionaries. A root entry points at an inclusive range of section ids, a section at a range of
 * entry ids, and an entry with nested items at a range of nested-entry ids. Callers walk these
 * ranges and look up each id here. Name ids on every record resolve to text through the string
 * indexer.
 */
using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;

namespace Jalnera.Game
{
    public sealed class ParentConfig : IParentConfig
    {
        /// <summary>
        /// Localized names keyed by the language table's id; each record holds a Chinese and an
        /// English string.
        /// </summary>
        private IDictionary<int, LanguageContent> mLanguage;
        /// <summary>
        /// Sections keyed by id. They are stored whether or not they are valid for the current
        /// platform, so callers filter by IosValid and AndroidValid themselves.
        /// </summary>
        private IDictionary<int, PartContent> mSetting;
        private IDictionary<int, ItemContent> mItems;
        private IDictionary<int, ParentContent> mRoot;
        /// <summary>
        /// Nested entries, reached through an entry's OtherItemStartId to OtherItemEndId range.
        /// They never get nested-item fields of their own.
        /// </summary>
        private IDictionary<int, ItemContent> mOtherItems;

        public ParentConfig()
        {
            this.mRoot = new Dictionary<int, ParentContent>();
            this.mItems = new Dictionary<int, ItemContent>();
            this.mSetting = new Dictionary<int, PartContent>();
            this.mLanguage = new Dictionary<int, LanguageContent>();
            this.mOtherItems = new Dictionary<int, ItemContent>();
        }

        /// <summary>
        /// Resolves a name id to text. A negative id returns an empty string without a lookup, and
        /// any language type other than Chinese falls back to English. A non-negative id that is
        /// missing from the dictionary throws KeyNotFoundException.
        /// </summary>
        public string this[int id, LanguageType type = LanguageType.Chinese]
        {
            get
            {
                if (id < 0)
                    return string.Empty;

                switch (type)
                {
                    case LanguageType.Chinese:
                        return mLanguage[id].Chinese;
                    default:
                        return mLanguage[id].English;
                }
            }
        }

        /// <summary>
        /// Counts every loaded section, including sections that a platform flag would hide.
        /// </summary>
        public int GetSettingBlockCount
        {
            get { return mSetting.Count; }
        }

        /// <summary>
        /// Each getter indexes its dictionary directly, so an unknown id throws
        /// KeyNotFoundException instead of returning null.
        /// </summary>
        public ItemContent GetItemContent(int id)
        {
            return this.mItems[id];
        }

        public ItemContent GetOtherItemContent(int id)
        {
            return this.mOtherItems[id];
        }

        public ParentContent GetParentContent(int id)
        {
            return this.mRoot[id];
        }

        public PartContent GetSettingContent(int id)
        {
            return this.mSetting[id];
        }

        /// <summary>
        /// Reads each table row by row and stores a record under the row's "id". A repeated id
        /// overwrites the earlier row. Calling Init again adds to or overwrites the loaded data
        /// instead of starting empty. Returns this so construction and loading can be chained.
        /// </summary>
        public IParentConfig Init()
        {
            ProxyModulesData modulesData = Singletons<DataManager>.Instance.GetDataProxy<ProxyModulesData>((int)DataProxyType.Modules);

            // Table 26 fills the root entries, 27 the sections, 30 the entries and 29 the nested
            // entries.
            JSONObject roots = modulesData.GetTabelModel(26).Source;
            JSONObject sections = modulesData.GetTabelModel(27).Source;
            JSONObject entries = modulesData.GetTabelModel(30).Source;
            JSONObject otherItems = modulesData.GetTabelModel(29).Source;
            // Table 31 feeds the localized strings that the indexer reads.
            JSONObject language = modulesData.GetTabelModel(31).Source;

            for (int i = 0, count = roots.Count; i < count; i++)
            {
                // Block start and end ids bound an inclusive range of section ids; for example, 5
                // and 8 cover sections 5, 6, 7 and 8.
                this.mRoot[roots[i].GetIntValue("id")] = new ParentContent()
                {
                    NameId = roots[i].GetIntValue("name_id"),
                    KeyName = roots[i].GetStringValue("key_name"),
                    BlockStartId = roots[i].GetIntValue("block_start_id"),
                    BlockEndId = roots[i].GetIntValue("block_end_id"),
                    H5Url = roots[i].GetStringValue("h5_url")
                };
            }

            for (int i = 0, count = sections.Count; i < count; i++)
            {
                // ItemStartId and ItemEndId bound the inclusive range of entry ids this section
                // lists.
                var item = new PartContent()
                {
                    NameId = sections[i].GetIntValue("name_id"),
                    BlockKeyName = sections[i].GetStringValue("block_key_name"),
                    PrefabName = sections[i].GetStringValue("prefab_name"),
                    ItemStartId = sections[i].GetIntValue("items_start_id"),
                    ItemEndId = sections[i].GetIntValue("items_end_id"),
                    IosValid = sections[i].GetBoolValue("ios_valid"),
                    AndroidValid = sections[i].GetBoolValue("android_valid"),
                    IsExamingItem = sections[i].GetBoolValue("is_ios_examing_item")
                };

                this.mSetting[sections[i].GetIntValue("id")] = item;
            }

            for (int i = 0, count = entries.Count; i < count; i++)
            {
                var contentJson = entries[i];

                // Only these entries carry HasOtherItems and the nested-item range. The
                // nested-entry loop below leaves those fields at their defaults, so nesting goes
                // only one level deep.
                var item = new ItemContent()
                {
                    NameId = contentJson.GetIntValue("name_id"),
                    ItemKeyName = contentJson.GetStringValue("item_key_name"),
                    PrefabName = contentJson.GetStringValue("prefab_name"),
                    IconName = contentJson.GetStringValue("icon_name"),
                    MethodName = contentJson.GetStringValue("method_name"),
                    IosValid = contentJson.GetBoolValue("ios_valid"),
                    AndroidValid = contentJson.GetBoolValue("android_valid"),
                    HasOtherItems = contentJson.GetBoolValue("has_other_items"),
                    OtherItemStartId = contentJson.GetIntValue("other_items_start_id"),
                    OtherItemEndId = contentJson.GetIntValue("other_items_end_id"),
                    IsExamingItem = contentJson.GetBoolValue("is_ios_examing_item")
                };

                this.mItems[contentJson.GetIntValue("id")] = item;
            }

            for (int i = 0, count = otherItems.Count; i < count; i++)
            {
                ItemContent otherItem = new ItemContent()
                {
                    NameId = otherItems[i].GetIntValue("name_id"),
                    ItemKeyName = otherItems[i].GetStringValue("item_key_name"),
                    PrefabName = otherItems[i].GetStringValue("prefab_name"),
                    IconName = otherItems[i].GetStringValue("icon_name"),
                    MethodName = otherItems[i].GetStringValue("method_name"),
                    IosValid = otherItems[i].GetBoolValue("ios_valid"),
                    AndroidValid = otherItems[i].GetBoolValue("android_valid"),
                    IsExamingItem = otherItems[i].GetBoolValue("is_ios_examing_item")
                };

                this.mOtherItems[otherItems[i].GetIntValue("id")] = otherItem;
            }

            for (int i = 0, count = language.Count; i < count; i++)
            {
                // Both language columns are read for every row, so the indexer can switch language
                // without reloading.
                this.mLanguage[language[i].GetIntValue("id")] = new LanguageContent
                {
                    Chinese = language[i].GetStringValue("chinese_name"),
                    English = language[i].GetStringValue("english_name")
                };
            }

            return this;
        }
    }
}
