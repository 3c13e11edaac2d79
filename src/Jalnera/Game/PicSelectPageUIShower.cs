/*
 * Starts the select page's entrance and exit effects on one effect group, set in the inspector;
 * each public method starts the effect that bears its own name.
 */
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The picture-book select page's entrances and exits: its effects of those names.
    /// </summary>
    public class PicSelectPageUIShower : MonoBehaviour
    {
        [SerializeField] UIEffectGroup m_Effects;

        /// <summary>
        /// Readies the group; call it before the effect methods, as PicbookItemAnimation does in
        /// its Awake.
        /// </summary>
        public void Init()
        {
            m_Effects.Init();
        }

        public void SelectPageEnter()
        {
            m_Effects.StartEffect("SelectPageEnter");
        }

        public void TopEnter()
        {
            m_Effects.StartEffect("TopEnter");
        }

        public void ShowBottom()
        {
            m_Effects.StartEffect("ShowBottom");
        }

        public void SelectPageExit()
        {
            m_Effects.StartEffect("SelectPageExit");
        }
    }
}
