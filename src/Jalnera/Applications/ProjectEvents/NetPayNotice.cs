using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;

namespace Jalnera.Applications.ProjectEvents
{
    /// <summary>
    /// Asks the server to pay an order through a channel (ACTION); the payment's details come back
    /// as notice NOTICE_PAY_INFO (a CommonValueNotice of string) for the payment SDK.
    /// </summary>
    public class NetPayNotice : Notice
    {
        public const string ACTION = "v1/Order/pay";
        public const int NOTICE_PAY_INFO = 3205;

        public void PayStoreOrder(string orderId, PayChannel channel, string extra)
        {
            var form = new KeyValueList<string, string>();
            form.Put("order_id", orderId);
            form.Put("pay_channel", ((int)channel).ToString());
            form.Put("extra", extra);
            Singletons<NetDistributer>.Instance.SendPOST(ACTION, null, form, OnPayInfo, answer => UIUtils.ShowTip("订单支付失败", 1, 0.7f));
        }

        private static void OnPayInfo(JSONObject data)
        {
            var notice = new CommonValueNotice<string>();
            notice.SetValue(data.GetStringValue("pay_info"));
            notice.Send(NOTICE_PAY_INFO, false);
            notice.Dispose();
        }
    }
}
