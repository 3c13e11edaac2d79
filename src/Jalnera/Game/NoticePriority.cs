namespace Jalnera.Game
{
    /// <summary>
    /// The priorities of notice handlers: higher runs first.
    /// </summary>
    public enum NoticePriority
    {
        NORMAL = 0,
        LAYOUT_DEBUG = 10
    }
}
