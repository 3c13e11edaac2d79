namespace Jalnera.Game
{
    /// <summary>
    /// What an entry of a picture book is.
    /// </summary>
    public enum ContentType
    {
        Cover,
        Guide,
        Page
    }
}
