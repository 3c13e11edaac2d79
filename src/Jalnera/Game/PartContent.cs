namespace Jalnera.Game
{
    /// <summary>
    /// A section of the parent center: its label, key, template, range of entries and platforms.
    /// </summary>
    public class PartContent
    {
        public int NameId;
        public string BlockKeyName;
        public string PrefabName;
        public int ItemStartId;
        public int ItemEndId;
        public bool IosValid;
        public bool AndroidValid;
        public bool IsExamingItem;
    }
}
