using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The cash-back (recommendation ranking) page; its top bar rule reads whether it shows.
    /// </summary>
    public class CashBackPage : UIPage
    {
        public bool IsVisable
        {
            get { return IsOpen && gameObject.activeSelf; }
        }
    }
}
