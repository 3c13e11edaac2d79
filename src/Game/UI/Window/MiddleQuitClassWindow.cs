/*
 * Confirmation window with cancel and confirm buttons. Each button closes the window first and
 * then runs its own callback. OnOpen takes both callbacks from a MiddleQuitClassWindowParam, and
 * Purge drops them along with the button listeners.
 */
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI.Window
{
    //确定退出上课
    public class MiddleQuitClassWindow : UIWindow
    {
        public Button cancelBtn;
        public Button confirmBtn;
        private UnityAction _mOnCancel;
        private UnityAction _mOnConfirm;


        protected override void Init()
        {
            base.Init();
            cancelBtn.onClick.AddListener(OnCancelBtn);
            confirmBtn.onClick.AddListener(OnConfirmBtn);
        }

        private void OnConfirmBtn()
        {
            OnClose();
            _mOnConfirm?.Invoke();
        }
        private void OnCancelBtn()
        {
            OnClose();
            _mOnCancel?.Invoke();
        }

        protected override void Purge()
        {
            base.Purge();
            // Removing all listeners also removes the ones Init added, so the buttons stay inert
            // until listeners are added again, as Init does.
            cancelBtn.onClick.RemoveAllListeners();
            confirmBtn.onClick.RemoveAllListeners();
            _mOnCancel = null;
            _mOnConfirm = null;
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            // With any other argument type, the callbacks stored before are kept, or stay null
            // after Purge.
            if(arg is MiddleQuitClassWindowParam param)
            {
                _mOnCancel = param.CancelFunc;
                _mOnConfirm = param.ConfirmFunc;
            }
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
        }
    }
}
