namespace Jalnera.Game
{
    /// <summary>
    /// A slot of the picture-book carousel, holding its book.
    /// </summary>
    public class PicbookViewUnit : SlideUnit
    {
        public PicbookItem childItem { get; set; }
    }
}
