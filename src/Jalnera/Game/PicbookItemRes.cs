namespace Jalnera.Game
{
    /// <summary>
    /// A book of the picture-book select page: its number, name, lock and its stars' scale.
    /// </summary>
    public class PicbookItemRes : ISlideData
    {
        public int bookIndex;
        public string bookName;
        public bool isUnLock;
        public int increaseCount;
        public int starCountFormCSV;
    }
}
