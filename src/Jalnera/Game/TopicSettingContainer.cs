/*
 * Decides whether the top topic bar is visible on several screens and stores the feature flags
 * passed from the WeChat QR page to the login page. Each INotice handler reads the arguments
 * stored under its own method name and checks which pages UIManager reports as open. Most of them
 * then broadcast the result through SetTopic. The flag handler fills a queue that
 * GetTopicInWechatQRPageToLoginPage later hands to a value holder, so the flags must be filled
 * before they are read to be current.
 */
using System;
using System.Collections.Generic;
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game 
{
	public class TopicSettingContainer : ContainerIOC
	{

		public override void Start ()
		{
            base.Start();

            // Registers a pooled value notice type under the name used to fetch the QR-to-login
            // flags.
            Register<CommonValueNotice<Queue<bool>>, IValueHolder<Queue<bool>>>("GetWechatQRToLoginPageParamNotice", Pooling<CommonValueNotice<Queue<bool>>>.Instance);
        }

        public override void Finish ()
        {
			base.Finish();
            SetAppoint<INotice>(this, SetTopicInChildPage);
            SetAppoint<INotice>(this, SetTopicInParentUnlockPage);
            SetAppoint<INotice>(this, SetTopicInLearnOverWindow);
            SetAppoint<INotice>(this, SetTopicInWechatQRPageToLoginPage);
            SetAppoint<IValueHolder<Queue<bool>>>(this, GetTopicInWechatQRPageToLoginPage);
            SetAppoint<INotice>(this, HideMainestNavWindows);
            SetAppoint<INotice>(this, ShowMainestNavWindows);
        }

        void SetTopicInChildPage<I>(ref I target)
        {
            var funcName = "SetTopicInChildPage";
            var hideRequire = funcName.GetVar(false);
            //推荐排行榜
            var cashBackPage = UIManager.Instance.GetView<CashBackPage>();
            //商铺
            var shopPage = UIManager.Instance.GetView<ShopPage>();

            //推荐排行榜是否开启
            var isOpenCashBackPage = cashBackPage != null ? cashBackPage.IsVisable : false;
            //商铺是否开启
            var isOpenShopPage = shopPage != null ? shopPage.IsOpen : false;

            // An explicit hide request always wins. Otherwise the bar shows only when neither the
            // cash-back page nor the shop is open, so an open shop alone gives SetTopic(false).
            if (hideRequire)
            {
                SetTopic(false);
            }
            else
            {
                var finalRequire = !isOpenCashBackPage && !isOpenShopPage;
                SetTopic(finalRequire);
            }
            funcName.ReleaseVars();
        }


        void SetTopicInParentUnlockPage<I>(ref I target)
        {
            var funcName = "SetTopicInParentUnlockPage";
            var hideRequire = funcName.GetVar(false);
            // The optional action runs only when hiding was not requested and the cash-back rules
            // page is not visible; this handler does not change the topic bar itself.
            var action = funcName.GetVar<Action>(null);

            if (!hideRequire)
            {
                var shopPage = UIManager.Instance.GetView<ShopPage>();
                var centerPage = UIManager.Instance.GetView<ParentCenterPage>();
                var rulePage = UIManager.Instance.GetView<CashBackRulesPage>();

                var isOpenShopPage = shopPage != null ? shopPage.IsOpen : false;
                var isOpenCenterPage = centerPage != null ? centerPage.IsOpen : false;

                var isOpenRulePage = rulePage != null ? rulePage.IsVisable : false;

                if (!isOpenRulePage)
                {
                    action?.Invoke();
                }
            }

            funcName.ReleaseVars();
        }

        void SetTopicInLearnOverWindow<I>(ref I target)
        {
            var funcName = "SetTopicInLearnOverWindow";
            var hideRequire = funcName.GetVar(false);
			//课程表
            var learPage = UIManager.Instance.GetView<LessonsPage>();

            //课程表是否开启
            var isOpenLearnPage = learPage != null ? learPage.IsOpen : false;

            // Visibility is the inverse of whether the lessons page is open.
            if (isOpenLearnPage)
            {
                SetTopic(false);
            }
            else
            {
                SetTopic(true);
            }
            funcName.ReleaseVars();
        }

        /// <summary>
        /// Holds seven flags in a fixed order, which the reader must dequeue in the same order.
        /// </summary>
        readonly Queue<bool> WechatQRToLoginPageParam = new Queue<bool>();
        void SetTopicInWechatQRPageToLoginPage<I>(ref I target)
        {
            var funcName = "SetTopicInWechatQRPageToLoginPage";
            // Cleared first, so each call replaces the previous seven flags instead of adding to
            // them.
            WechatQRToLoginPageParam?.Clear();

            // Each read takes the next stored value and defaults to false. The order here is
            // picture, AI, PK, task, rank and cash-back, center, then invite friend, and it sets
            // the queue order.
            var topicPictureFunctionOpen = funcName.GetVar(false);
            WechatQRToLoginPageParam.Enqueue(topicPictureFunctionOpen);
            var topicAIOpen = funcName.GetVar(false);
            WechatQRToLoginPageParam.Enqueue(topicAIOpen);
            var topicPKOpen = funcName.GetVar(false);
            WechatQRToLoginPageParam.Enqueue(topicPKOpen);
            var topicTaskEnable = funcName.GetVar(false);
            WechatQRToLoginPageParam.Enqueue(topicTaskEnable);
            var topicRankAndCashBack = funcName.GetVar(false);
            WechatQRToLoginPageParam.Enqueue(topicRankAndCashBack);
            var topicCenterAEnable = funcName.GetVar(false);
            WechatQRToLoginPageParam.Enqueue(topicCenterAEnable);
            var topicInviteFriendEnable = funcName.GetVar(false);
            WechatQRToLoginPageParam.Enqueue(topicInviteFriendEnable);
            funcName.ReleaseVars();
        }

        void GetTopicInWechatQRPageToLoginPage<I>(ref I target)
        {
            var param = target as IValueHolder<Queue<bool>>;
            // Passes this container's queue to the holder and writes the holder back through
            // target for the caller.
            param.SetValue(WechatQRToLoginPageParam);
            target = (I)(param as object);
        }

        void HideMainestNavWindows<I>(ref I target)
        {
            var mainestPage = UIManager.Instance.GetView<MainestPage>();
            // Does nothing when the main page is not loaded.
            mainestPage?.HideMainestNavWindown();
        }

        void ShowMainestNavWindows<I>(ref I target)
        {
            var mainestPage = UIManager.Instance.GetView<MainestPage>();
            mainestPage?.ShowMainestNavWindown();
        }

		void SetTopic(bool isVisible)
        {
            // Shared by the handlers above to broadcast visibility as a SetTopicsVisible notice.
            var notice = "SetTopicsVisible".Var(isVisible);
            notice.VarEnd<INotice>("Notice", null, false);
        }
    }
}
