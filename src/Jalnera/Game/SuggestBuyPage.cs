using Jalnera.Applications.ProjectEvents;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// Suggests buying lessons: a button for each offer of the store (table STORE_ITEMS) chooses it,
    /// and the pay buttons the client config offers (WeChat, Alipay) pay for it. The order is made
    /// on the server (ORDER_ACTION), then paid through the Purchaser and the payment SDK, whose
    /// result comes back to this page through the application proxy.
    /// </summary>
    public class SuggestBuyPage : UIPage, IObserver
    {
        public const int STORE_ITEMS = 60;
        public const string ORDER_ACTION = "v1/Order/create";

        [SerializeField] Button m_ItemButton;
        [SerializeField] Button m_WechatBtn;
        [SerializeField] Button m_AlipayBtn;
        Purchaser mPurchaser;
        StoreItem mItem;

        private ProxyApplicatoin Application
        {
            get { return ApplicationExtensions.GetDataProxy<ProxyApplicatoin>((int)DataProxyType.Application); }
        }

        protected override void Init()
        {
            base.Init();
            mPurchaser = new Purchaser();
            mPurchaser.Init();
            if (ApplicationExtensions.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile).IsFirstTimeBuyLesson)
                mPurchaser.SetToFirstPay();
            JSONObject items = Application.GetTabelModel(STORE_ITEMS).Source;
            for (int i = 0; i < items.Count; i++)
            {
                var item = new StoreItem
                {
                    ActivityId = items[i].GetIntValue("activity_id"),
                    Num = items[i].GetIntValue("num"),
                    SaleNum = items[i].GetStringValue("sale_num"),
                    OriginalPrice = items[i].GetIntValue("price")
                };
                Button button = Instantiate(m_ItemButton, m_ItemButton.transform.parent, false);
                button.name = "item_" + item.ActivityId;
                button.GetComponentInChildren<Text>().text = item.Num + "课时 ¥" + item.OriginalPrice;
                button.onClick.AddListener(() => Choose(item));
                if (i == 0)
                    Choose(item);
            }
            m_ItemButton.gameObject.SetActive(false);
            m_WechatBtn.gameObject.SetActive(mPurchaser.IsWechatPayValid());
            m_AlipayBtn.gameObject.SetActive(mPurchaser.IsAliyPayValid());
            m_WechatBtn.onClick.AddListener(() => Pay(0));
            m_AlipayBtn.onClick.AddListener(() => Pay(1));
            Application.Register(this);
            Singletons<NoticeManager>.Instance.Register(NetPayNotice.NOTICE_PAY_INFO, OnPayInfo);
        }

        protected override void Purge()
        {
            base.Purge();
            Application.UnRegister(this);
            Singletons<NoticeManager>.Instance.Unregister(NetPayNotice.NOTICE_PAY_INFO, OnPayInfo);
        }

        private void Choose(StoreItem item)
        {
            mItem = item;
            mPurchaser.SetStoreInfo(ref mItem);
        }

        /// <summary>
        /// Makes the order of the chosen offer, then pays it with the method (0 WeChat, 1 Alipay).
        /// </summary>
        private void Pay(int orderType)
        {
            mPurchaser.SetOrderType(orderType);
            var form = new KeyValueList<string, string>();
            form.Put("activity_id", mItem.ActivityId.ToString());
            form.Put("num", mItem.Num.ToString());
            Singletons<NetDistributer>.Instance.SendPOST(ORDER_ACTION, null, form, order =>
            {
                mPurchaser.SetOrderID(order.GetStringValue("order_id"));
                mPurchaser.PayOrder();
            }, null);
        }

        private void OnPayInfo(ref INotice notice)
        {
            mPurchaser.DoPayment(((CommonValueNotice<string>)notice).Value);
        }

        /// <summary>
        /// A payment's result: completed, or the failure prompt of its method.
        /// </summary>
        public void Notify(INotice body = null)
        {
            if (body.Name != (int)ALLNotice.RequestWechatResult && body.Name != (int)ALLNotice.RequestAlipayResult)
                return;
            string result = ((CommonValueNotice<string>)body).Value;
            if (JSONObject.Create(result).GetStringValue("result") == "success")
                mPurchaser.OnCompletionCallback(result);
            else if (body.Name == (int)ALLNotice.RequestWechatResult)
                mPurchaser.PromptWechatPayFailed();
            else
                mPurchaser.PromptAliPayFailed();
        }
    }
}
