using Jalnera.Framework.UI;

namespace Game.UI.Window
{
    /// <summary>
    /// The share widget; while it is on the UI root the no-lesson-time window stays open.
    /// </summary>
    public class SharesWidget : UIPanel
    {
    }
}
