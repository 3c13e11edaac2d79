namespace Jalnera.Framework
{
    /// <summary>
    /// The UI events a view offers (IEventUI).
    /// </summary>
    public class DecoratedUIEvents
    {
    }
}
