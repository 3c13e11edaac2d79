/*
 * Tests the suggest-buy page's payment flow. The constructor starts the app, releases any
 * suggest-buy page, runs a frame, reopens the page through ViewLoader and waits until the view
 * exists. Pay clicks a payment button, runs ten frames and returns the captured output, which the
 * tests search for request paths and analytics lines. App.Wechat and App.Alipay switch whether
 * each app counts as installed or pays, and the tests reset them after use.
 */
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class PurchaseTests
    {
        static string Content(string window) => Root.Find(window + "/contentText").GetComponent<Text>().text;
        static ProfileProxy Profile => ApplicationExtensions.GetDataProxy<ProfileProxy>(200);

        /// <summary>Opens the suggest-buy page as a locked book's buy button does.</summary>
        public PurchaseTests()
        {
            App.Start();
            // Releasing and running one frame before opening makes each test start on a newly
            // opened page.
            UIService<UIManager>.Instance.ReleaseUI("SuggestBuyPage");
            Engine.Frame();
            ViewLoader.CheckUpdateAndOpenView("ui_suggest_buy_page", "SuggestBuyPage");
            Assert.True(Engine.RunUntil(() => UIService<UIManager>.Instance.GetView<SuggestBuyPage>("SuggestBuyPage", true) != null));
        }

        static string Pay(string method)
        {
            return App.Output(() =>
            {
                App.Click("SuggestBuyPage/" + method);
                Engine.RunFrames(10);
            });
        }

        [Fact]
        public void TheOfferedMethodsComeFromTheConfigAndApplePayCannotPay()
        {
            Assert.True(Root.Find("SuggestBuyPage/m_WechatBtn").gameObject.activeSelf);
            Assert.True(Root.Find("SuggestBuyPage/m_AlipayBtn").gameObject.activeSelf);
            // The message box shows the failed init with its "no App Store" error code.
            Assert.Equal("支付配件初始化失败, 错误码：no App Store", Content("MessageBoxWindow"));
        }

        [Fact]
        public void PaymentsWithoutTheAppOrUnfinishedGrantNothing()
        {
            // Without WeChat installed the order request is still made, and a not-installed tip
            // appears.
            string output = Pay("m_WechatBtn");
            Assert.Contains("v1/Order/pay", output);
            Assert.Equal("您还没有安装微信客户端", Content("TipWindow"));
            // Alipay installed but unpaid produces a failure tip and no "analytics paid" line.
            App.Alipay.IsInstalled = true;
            output = Pay("m_AlipayBtn");
            App.Alipay.IsInstalled = false;
            Assert.Contains("AlipayStandIn pay request: prepay-order-1", output);
            Assert.Equal("支付失败", Content("TipWindow"));
            Assert.DoesNotContain("analytics paid", output);
        }

        [Fact]
        public void APaidCashBackOrderSendsItsNoticesEventsAndChecksTheVip()
        {
            var notices = new List<int>();
            NoticeDelegate onNotice = (ref INotice n) => notices.Add(n.Name);
            // A paid order for item_9 must send 3058, 3074 and 3071 in this order, log analytics,
            // request the VIP info and open the cash-back page.
            foreach (int name in new[] { 3058, 3074, 3071 })
                Singletons<NoticeManager>.Instance.Register(name, onNotice);
            App.Click("SuggestBuyPage/items/item_9");
            App.Wechat.IsInstalled = App.Wechat.IsPaid = true;
            string output = Pay("m_WechatBtn");
            App.Wechat.IsInstalled = App.Wechat.IsPaid = false;
            foreach (int name in new[] { 3058, 3074, 3071 })
                Singletons<NoticeManager>.Instance.Unregister(name, onNotice);
            Assert.Equal(new[] { 3058, 3074, 3071 }, notices);
            Assert.Contains("analytics paid: order-1", output);
            Assert.Contains("analytics event: 首次购买: 未定义活动: 9", output);
            Assert.Contains("v1/User/getVipInfo", output);
            Assert.True(Engine.RunUntil(() => Root.Find("CashBackPage") != null));
            UIService<UIManager>.Instance.ReleaseUI("CashBackPage");
        }

        [Fact]
        public void TheVipCheckTakesTheServersAnswer()
        {
            // The locally set true is replaced by the server's answer, false here, within five
            // frames.
            Profile.HasVipPermissions = true;
            "GetIsVipPlayer".Appoints<INotice>("Notice", null);
            Engine.RunFrames(5);
            Assert.False(Profile.HasVipPermissions);
        }
    }
}
