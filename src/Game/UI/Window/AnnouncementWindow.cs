/*
 * Popup showing a text message with one close button, which closes the window and then runs a
 * completion callback. OnOpen moves the window under the UI root, then copies Content and
 * backAction from an AnnouncementWindowParam. Purge clears both.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI.Window
{
    public class AnnouncementWindow : UIWindow
    {
        public Button closeBtn;

        public Text  contentText;
        
        private UnityAction _mCompletion;
        
        protected override void Init()
        {
            base.Init();
            closeBtn.onClick.AddListener(ClosePage);
        }
        
        private void ClosePage()
        {
            this.OnClose();
            _mCompletion?.Invoke();
        }

        protected override void Purge()
        {
            base.Purge();
            _mCompletion = null;
            contentText.text = "";
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            SetParent(UIService<UIManager>.Instance.UIRootTransform, false);
            // In Unity UI the last sibling is drawn after its siblings, so the window covers the
            // others under the same root.
            this.transform.SetAsLastSibling();
            if(arg is AnnouncementWindowParam param)
            {
                _mCompletion = param.backAction;
                contentText.text = param.Content;
            }
        }
    }
}
