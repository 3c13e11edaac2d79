/*
 * Window with a free-class button and a buy-class button, each wired in Init to a callback that
 * OnOpen copies from a NoClassTimeWindowParam. Buying always closes the window before running its
 * callback. The free option closes the window only for a player who is not logged in, and runs its
 * callback either way. Every pass through OnClose then runs the close-page callback.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.Events;
using Button = UnityEngine.UI.Button;

namespace Game.UI.Window
{
    //询问是否领取课时
    public class NoClassTimeWindow : UIWindow
    {
        
        [SerializeField]
        private Button freeClassBtn;
        [SerializeField]
        private Button buyClassBtnIOS;
        [SerializeField]
        private Button buyClassBtn;

        private UnityAction _mFreeClass;
        private UnityAction _mBuyClass;
        private UnityAction _mOnClosePage;
        
        protected override void Init()
        {
            base.Init();
            freeClassBtn.onClick.AddListener(FreeClass);
            buyClassBtn.onClick.AddListener(BuyClass);
        }

        private void BuyClass()
        {
            this.OnClose();
            _mBuyClass?.Invoke();
        }

        private void FreeClass()
        {
            // For a logged-in player the window stays open, so the free-class callback runs with
            // it still showing.
            if (Singletons<PlayerLocalData>.Instance.IsLogined == false)
            {
                this.OnClose();
            }

            _mFreeClass?.Invoke();

        }


        protected override void Purge()
        {
            base.Purge();
            freeClassBtn.onClick.RemoveAllListeners();
            buyClassBtn.onClick.RemoveAllListeners();
            if(buyClassBtnIOS != null)buyClassBtnIOS.onClick.RemoveAllListeners();
            _mFreeClass = null;
            _mBuyClass = null;
            _mOnClosePage = null;
        }

        protected override void OnClose(object sender = null, IUIEventArg arg = null)
        {
            base.OnClose(sender, arg);
            // This runs after base.OnClose, so both BuyClass and a logged-out FreeClass trigger
            // the close-page callback through it.
            _mOnClosePage?.Invoke();
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            if (arg is NoClassTimeWindowParam param)
            {
                _mFreeClass = param.FreeClassFunc;
                _mBuyClass = param.BuyClassFunc;
                _mOnClosePage = param.OnClosePageFunc;
            }
        }
        /// <summary>
        /// 点击关闭按钮处理函数
        /// </summary>
        public void CloseHandler()
        {
            var share = UIService<UIManager>.Instance.GetView<SharesWidget>();
            // While a SharesWidget view is open, closing is refused: the attempt is logged through
            // Tester with -1 and the window stays.
            if (share != null)
            {
                Singletons<Tester>.Instance.Log(-1,"NoClassWindow Can't be close because sharePage is open ");
                return;
            }
            Close(null, null);
        }
    }
}
