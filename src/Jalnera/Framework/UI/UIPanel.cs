using UnityEngine;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// Base of the views UIManager opens from a bundle's prefab. Init runs once before the first open,
    /// OnOpen at each open with its argument, OnClose hides the view, and Purge runs when the view is
    /// released (destroyed).
    /// </summary>
    public class UIPanel : MonoBehaviour, IView
    {
        private bool mIsInited;

        public string openName { get; internal set; }
        public UIKind uiKind { get; set; }
        public bool IsOpen { get; protected set; }

        public virtual UIShowMode PanelShowMode
        {
            get { return UIShowMode.Normal; }
        }

        internal void Open(object sender, IUIEventArg arg)
        {
            if (!mIsInited)
            {
                mIsInited = true;
                Init();
            }
            gameObject.SetActive(true);
            IsOpen = true;
            OnOpen(sender, arg);
        }

        /// <summary>
        /// Closes the view: OnClose decides how it looks; it is no longer open either way.
        /// </summary>
        public void Close(object sender = null, IUIEventArg arg = null)
        {
            OnClose(sender, arg);
            IsOpen = false;
        }

        protected virtual void Init()
        {
        }

        protected virtual void OnOpen(object sender = null, IUIEventArg arg = null)
        {
        }

        protected virtual void OnClose(object sender = null, IUIEventArg arg = null)
        {
            IsOpen = false;
            gameObject.SetActive(false);
        }

        protected virtual void Purge()
        {
        }

        /// <summary>
        /// Purges and destroys the view.
        /// </summary>
        internal void Release()
        {
            Purge();
            Destroy(gameObject);
        }
    }
}
