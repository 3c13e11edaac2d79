using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// Base of the picture book's reading panels: the panel, its picture part (m_PicPanelCom), its
    /// caption, the side and bottom parts, and the time each page stays.
    /// </summary>
    public class PicbookBase : MonoBehaviour
    {
        [SerializeField] protected GameObject m_Panel;
        [SerializeField] protected PicbookPicPanel m_PicPanelCom;
        [SerializeField] protected GameObject m_TextContent;
        [SerializeField] protected Text m_ConnectHitCard;
        [SerializeField] protected RectTransform m_Panel_left;
        [SerializeField] protected RectTransform m_Panel_right;
        [SerializeField] protected RectTransform m_Panel_bottom;
        [SerializeField] protected float m_PicStopTime = 3f;
        protected FramesTimer mPicStopTimer;
        protected int mResCount;

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Shows the panel.
        /// </summary>
        public virtual void OpenUI()
        {
            m_Panel.SetActive(true);
        }

        protected virtual void OnDestroy()
        {
            Utils.Reclaim(mPicStopTimer);
            mPicStopTimer = null;
        }
    }
}
