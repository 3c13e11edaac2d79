using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// A notice handler; the notice is passed by ref, so a handler may replace it for the ones after it.
    /// </summary>
    public delegate void NoticeDelegate(ref INotice notice);
}
