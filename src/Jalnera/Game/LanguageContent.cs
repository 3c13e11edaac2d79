namespace Jalnera.Game
{
    /// <summary>
    /// A label in both languages.
    /// </summary>
    public class LanguageContent
    {
        public string Chinese;
        public string English;
    }
}
