using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// A page: a view with a back button, which asks the page to close (BeforePageClose).
    /// </summary>
    public class UIPage : UIPanel
    {
        [SerializeField]
        protected Button m_btnGoBack;

        protected override void Init()
        {
            base.Init();
            if (m_btnGoBack != null)
                m_btnGoBack.onClick.AddListener(BeforePageClose);
        }

        /// <summary>
        /// The page is asked to close; it closes.
        /// </summary>
        protected virtual void BeforePageClose()
        {
            Close();
        }
    }
}
