/*
 * Adds a name-to-view table of shown UI panels on top of UICommand, and reclaims the table when
 * the command is purged.
 */
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
	/// <summary>
	/// Game u.
	/// </summary>
	public class GameUICommand : UICommand
	{
		/// <summary>
		/// The input event deep Z. 
		/// </summary>
		[SerializeField] private float m_InputEventDeepZ = 1f;

		/// <summary>
		/// Components > canvas->Event Camera
		/// </summary>
		public Canvas curCanvasScaler;

        public const int SUB_OPEN_LOGO_PAGE = 3;

        private KeyValueList<string, IView> mUIPanels = new KeyValueList<string, IView>();

        protected override void Purge()
        {
            base.Purge();

            Utils.Reclaim(ref mUIPanels, true, false);
        }

        /// <summary>
        /// The first view registered under a name is kept, and later ones with the same name are
        /// ignored.
        /// </summary>
        private void UIShowed(ref string UIName, ref IView target)
        {
            if (!mUIPanels.IsContainsKey(UIName))
            {
                mUIPanels[UIName] = target;
            }
        }
    }
}
