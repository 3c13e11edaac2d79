using Jalnera.Framework.Tools;
using System;
using UnityEngine.UI;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// The alert, message box and tip of UIUtils: a title, a text, and the buttons the argument asks
    /// for. A button closes the window, then the answer goes to the callback. A tip closes itself.
    /// </summary>
    public class MessageBoxWindow : UIWindow
    {
        public Text titleText;
        public Text contentText;
        public Button confirmBtn;
        public Button cancelBtn;

        private Action<bool> mOnAnswer;
        private FramesTimer mCloseTimer;

        /// <summary>
        /// A new message takes the open window's place.
        /// </summary>
        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        protected override void Init()
        {
            base.Init();
            confirmBtn.onClick.AddListener(() => Answer(true));
            cancelBtn.onClick.AddListener(() => Answer(false));
        }

        private void Answer(bool isConfirm)
        {
            Action<bool> onAnswer = mOnAnswer;
            OnClose();
            onAnswer?.Invoke(isConfirm);
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            if (!(arg is MessageBoxWindowParam param))
                return;
            titleText.text = param.title;
            contentText.text = param.content;
            confirmBtn.Visible(param.hasConfirm);
            cancelBtn.Visible(param.hasCancel);
            mOnAnswer = param.onAnswer;
            if (param.closeTime > 0)
            {
                mCloseTimer = new FramesTimer(param.closeTime);
                mCloseTimer.Start(() => OnClose());
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            mOnAnswer = null;
            Utils.Reclaim(mCloseTimer);
            mCloseTimer = null;
        }
    }
}
