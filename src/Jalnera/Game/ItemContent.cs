namespace Jalnera.Game
{
    /// <summary>
    /// An entry of the parent center: its label, key, template, icon, handler, platforms and the
    /// range of its nested entries.
    /// </summary>
    public class ItemContent
    {
        public int NameId;
        public string ItemKeyName;
        public string PrefabName;
        public string IconName;
        public string MethodName;
        public bool IosValid;
        public bool AndroidValid;
        public bool HasOtherItems;
        public int OtherItemStartId;
        public int OtherItemEndId;
        public bool IsExamingItem;
    }
}
