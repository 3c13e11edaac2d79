using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The main screen. Its top navigation bar (m_Topics) shows or hides on "SetTopicsVisible".
    /// </summary>
    public class MainestPage : UIPage
    {
        [SerializeField]
        private GameObject m_Topics;

        protected override void Init()
        {
            base.Init();
            IOCManager.SetAppoint<INotice>(this, SetTopicsVisible, "Notice");
        }

        private void SetTopicsVisible(ref INotice target)
        {
            bool isVisible = "SetTopicsVisible".GetVar(true);
            "SetTopicsVisible".ReleaseVars();
            if (m_Topics != null)
                m_Topics.SetActive(isVisible);
        }
    }
}
