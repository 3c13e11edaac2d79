using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The cash-back rules page; its top bar rule reads whether it shows.
    /// </summary>
    public class CashBackRulesPage : UIPage
    {
        public bool IsVisable
        {
            get { return IsOpen && gameObject.activeSelf; }
        }
    }
}
