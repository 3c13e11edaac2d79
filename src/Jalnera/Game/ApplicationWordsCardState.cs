namespace Jalnera.Game
{
    /// <summary>
    /// The word cards' home screen (WordHomeCardPage).
    /// </summary>
    public class ApplicationWordsCardState : ApplicationViewState
    {
        public ApplicationWordsCardState() : base((int)EnumApplicationState.WordsCardPage, "WordHomeCardPage", "ui_word_home_card_page")
        {
        }
    }
}
