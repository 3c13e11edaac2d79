namespace Jalnera.Game
{
    /// <summary>
    /// A root entry of the parent center: its label, key, range of sections and web page.
    /// </summary>
    public class ParentContent
    {
        public int NameId;
        public string KeyName;
        public int BlockStartId;
        public int BlockEndId;
        public string H5Url;
    }
}
