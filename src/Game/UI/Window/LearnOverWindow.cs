/*
 * Window with one close button that tracks its open state in IsOpen, set by OnOpen and cleared by
 * OnClose and Purge. Opening runs CloseTopic right away and again through a timer, and it stores
 * backAction from a LearnOverWindowParam. The button closes the window, hands the
 * SetTopicInLearnOverWindow key and true to Var/VarEnd, and runs the callback. Each close calls
 * AllowSlider on LessonsPage when that view exists.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.UI.Window
{
    public class LearnOverWindow : UIWindow
    {
        public Button closeBtn;

        private UnityAction _mCompletion;

        public bool IsOpen { get; private set; }
        
        protected override void Init()
        {
            base.Init();
            closeBtn.onClick.AddListener(ClosePage);
        }
        private void ClosePage()
        {
            this.OnClose();
            "SetTopicInLearnOverWindow".Var(true).VarEnd<INotice>("Notice", null);
            _mCompletion?.Invoke();
        }

        protected override void Purge()
        {
            base.Purge();
            IsOpen = false;
            _mCompletion = null;
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            IsOpen = false;
            var lessonsPage = UIService<UIManager>.Instance.GetView<LessonsPage>();
            lessonsPage?.AllowSlider();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            IsOpen = true;
            CloseTopic();
            // This FramesTimer, built with 0.2 and 1 and given CloseTopic as its callback, repeats
            // the call made on the line above.
            var timer = new FramesTimer(0.2f,1);
            timer.Start(CloseTopic,null,1);
            if(arg is LearnOverWindowParam param)
            {
                _mCompletion = param.backAction;
            }
        }

        private void CloseTopic()
        {
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice", null);
        }
    }
}
