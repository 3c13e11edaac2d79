/*
 * Holds the state of one store purchase and drives payment through the platform SDKs. Init reads
 * the Android platform config that gates the Is...Valid checks, and sets up the Apple Pay SDK when
 * that flag allows. SetStoreInfo, SetOrderID and SetOrderType then fill in the item, the order id
 * and the channel. PayOrder sends the store order over the network, DoPayment hands the payment
 * info to the SDK chosen by mOrderType, and each SDK result is forwarded as a notice to the
 * application data proxy. OnCompletionCallback runs the after-purchase steps: activity notices, a
 * profile refresh, first-pay events and analytics.
 */
using Jalnera.Applications;
using Jalnera.Applications.ProjectEvents;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
	public class Purchaser
	{
		private IApplePaySDK mApplePaySDK;

		/// <summary>
		/// These defaults apply until SetStoreInfo copies in the chosen StoreItem.
		/// </summary>
		private int mActivityID = 3;

		private int mNum = 1;

		private float mPrice = 0;

		private bool mCanPay = false;

		private string mSaleNum = "0";

		private string mOrderId = null;

		private JSONObject mPlatformConf;

		private ITalkingDataSDK mTalkingDataSdk;

		/// <summary>
		/// 0 selects WeChat and 1 Alipay; any other value makes DoPayment run the completion steps
		/// at once.
		/// </summary>
		private int mOrderType;

		/// <summary>
		/// Set by SetToFirstPay and cleared by CheckIsFirstPay after the first-pay events are sent.
		/// </summary>
		private bool mIsFirstPay = false;

        public bool CanPay
        {
            get
            {
				return mCanPay;
            }
        }

        public bool IsFirstPay
        {
            get
            {
				return mIsFirstPay;
            }
        }

		public int OrderType {
			get
			{
				return mOrderType;
			}
		}

		public float Price {
			get
			{
				return mPrice;
			}
		}

		public string OrderId {
			get
			{
				return mOrderId;
			}
		}

		public int Num
		{
			get
			{
				return mNum;
			}
		}

		public int ActivityID
		{
			get
			{
				return mActivityID;
			}
		}

		public string SaleNum
		{
			get
			{
				return mSaleNum;
			}
		}

        public void Init()
        {
			mOrderType = 0; // 默认微信支付
			mTalkingDataSdk = Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>();
			JSONObject configClient = Singletons<Framework.Managers.AssetBundlesManager>.Instance.GetClientConfig("LocalSystem");
			// Each Is...Valid check tests this config before reading its own flag.
			mPlatformConf = configClient.GetField("platform_android");
			if (IsApplePayValid())
			{
				mApplePaySDK = Singletons<SDKManager>.Instance.GetSDK<IApplePaySDK>();
				// Fills ten ints 0, 2, 4 … 18 and passes them to the SDK's Init.
				int[] arr = new int[10];
				for (int i = 0; i < arr.Length; i++)
				{
					arr[i] = i * 2;
				}
				mApplePaySDK.Init(arr, SDKInitResult);
			}
        }

		private void SDKInitResult(bool arg1, string arg2)
		{
			// CanPay reports true only after a successful SDK init; in release builds the alert
			// leaves out the error code in arg2.
			mCanPay = arg1;
			if (!mCanPay)
			{
				string errorMessage = Singletons<Game.Services>.Instance.IsRelease ? "支付配件初始化失败" : "支付配件初始化失败, 错误码：" + arg2;
				UIUtils.OpenAlert(string.Empty, errorMessage);
			}
		}

		public void ApplePay(out int statu)
		{
			statu = 1;
		}

		public void PayOrder()
		{
			// Without an order id nothing is sent.
			if (string.IsNullOrEmpty(OrderId))
			{
				return;
			}
			NetPayNotice notice = Pooling<NetPayNotice>.From(null);
			// Any order type other than 0 is sent as the Alipay channel.
			PayChannel channel = mOrderType == 0 ? PayChannel.PayWithWechat : PayChannel.PayWithAlipay;
			notice.PayStoreOrder(OrderId, channel, "");
			Pooling<NetPayNotice>.To(notice, null);
		}

		public void DoPayment(string info)
		{
			// If the SDK is missing or its app is not installed, a tip is shown and neither the
			// request nor the analytics are sent.
			if (mOrderType == 0)
			{
				var weChatSDK = Singletons<SDKManager>.Instance.GetSDK<IWechatSDK>();
				if (weChatSDK == null || !weChatSDK.IsAppInstalled())
				{
					UIUtils.ShowTip("您还没有安装微信客户端", 1, 0.7f);
					return;
				}
				weChatSDK.SendPayRequest(info, OnWechatCompletionCallback);
				// The charge request is logged right after the request is sent, without waiting
				// for its result.
				CollectDataWhenPay(PaymentType.Wechat);
			}
			else if (mOrderType == 1)
			{
				var alipaySDK = Singletons<SDKManager>.Instance.GetSDK<IAlipaySDK>();
				if (alipaySDK == null || !alipaySDK.IsAppInstalled())
				{
					UIUtils.ShowTip("您还没有安装支付宝客户端", 1, 0.7f);
					return;
				}
				alipaySDK.SendPayRequest(info, OnAlipayCompletionCallback);
				CollectDataWhenPay(PaymentType.Alipay);
			}
			else
			{
				// Unknown order types skip the SDKs and run the completion steps directly with an
				// empty result.
				OnCompletionCallback(string.Empty);
			}
		}

		public void PromptAliPayFailed()
		{
			var alipaySDK = Singletons<SDKManager>.Instance.GetSDK<IAlipaySDK>();
			// A missing SDK falls through to the generic failure tip, because only an SDK that
			// reports no installed app gives the not-installed tip.
			if (alipaySDK != null && !alipaySDK.IsAppInstalled())
			{
				UIUtils.ShowTip(this, "未安装支付宝", 1, 0.7f);
			} else
			{
				UIUtils.ShowTip(this, "支付失败", 1, 0.7f);
			}
		}

		public void PromptWechatPayFailed()
		{
			UIUtils.ShowTip(this, "支付失败", 1, 0.7f);
		}

		public void OnAlipayCompletionCallback(string arg0)
		{
			// Wraps the raw SDK result in a notice to the data proxy with id 210 and disposes it
			// after Notify; the WeChat callback below differs only in the notice id.
			ProxyApplicatoin dataProxy = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(210);
			CommonValueNotice<string> notice = new CommonValueNotice<string>();
			notice.SetValue(arg0);
			((Notice)notice).Notify(dataProxy, (int)ALLNotice.RequestAlipayResult);
			notice.Dispose();
		}

		public void OnWechatCompletionCallback(string arg0)
		{
			ProxyApplicatoin dataProxy = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(210);
			CommonValueNotice<string> notice = new CommonValueNotice<string>();
			notice.SetValue(arg0);
			((Notice)notice).Notify(dataProxy, (int)ALLNotice.RequestWechatResult);
			notice.Dispose();
		}

		private void CheckAndCollectActivityData()
		{
			CommonValueNotice<int> notice = new CommonValueNotice<int>();
			notice.SetValue(Num);
			// The first-buy cash-back activity sends 3058 with Num, opens the cash back page and,
			// half a second later, refreshes the profile and starts the guide; every other
			// activity only sends 3057.
			if (ActivityID == (int)PurchaseCashBackActID.FirstBuy)
			{
				notice.Send(3058, false);
				ViewLoader.CheckUpdateAndOpenView("ui_cash_back_page", "CashBackPage", null, true, null);
				UIUtils.TimerCount(0.5f, RefreshPage);
			} else
			{
				notice.Send(3057, false);
			}
			notice.Dispose();
		}

		private void CheckIsFirstPay()
		{
			// For example, a first pay with Num 30 dispatches 3074 and then 3071, Num 60 gives
			// 3072 and any other Num gives 3073; later pays use 3078 and then 3075, 3076 or 3077
			// in the same way.
			if (IsFirstPay)
			{
				NoticeManagerExtensions.Dispatch(3074, false);
				int eventID;
				if (Num == 60) eventID = 3072;
				 else eventID = 3073;
				if (Num == 30) eventID = 3071;
				NoticeManagerExtensions.Dispatch(eventID, false);
				// Cleared so only the first completed purchase after SetToFirstPay counts as a
				// first pay.
				mIsFirstPay = false;
			} else {
				NoticeManagerExtensions.Dispatch(3078, false);
				int eventID;
				if (Num == 60) eventID = 3076;
				 else eventID = 3077;
				if (Num == 30) eventID = 3075;
				NoticeManagerExtensions.Dispatch(eventID, false);
			}
		}

		private void CollectDataAfterCompletion(ref ProfileProxy profile)
		{
			string activityName = GetActivityNameByActID();
			// 埋点 - 2019重构 - 充值统计
			mTalkingDataSdk.OnChargeSuccess(OrderId);
			mTalkingDataSdk.OnEvent("支付成功: " + activityName);
			mTalkingDataSdk.OnEvent("支付成功");
			int lessonNum = profile.hasTakedLessonNum;
			// The log line for a repeat purchase adds the number of lessons already taken.
			if (profile.IsFirstTimeBuyLesson)
			{
				mTalkingDataSdk.OnEvent("首次购买: " + activityName);
			} else
			{
				mTalkingDataSdk.OnEvent("二次购买: " + activityName + " ,已学习课时 " + lessonNum);
			}
		}

		public void OnCompletionCallback(string result)
		{
			// Sends the activity notices first, then refreshes the profile from the user
			// overview's course and reward counts, then runs the first-pay events and the success
			// analytics, and last appoints GetIsVipPlayer.
			CheckAndCollectActivityData();
			UIUtils.ShowTip(this, "支付完成", 1, 0.7f);
			NoticeManagerExtensions.Dispatch(3208, false);
            ProfileProxy profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(200);
			UserOverviewInfo overviewInfo = profile.UserOverview;
			string courseNum = overviewInfo.course_total.ToString();
			string courseBonusNum = overviewInfo.reward_count.ToString();
			// The counts are passed as strings built from the overview totals.
			profile.DataChanged(courseNum, courseBonusNum);
			CheckIsFirstPay();
			CollectDataAfterCompletion(ref profile);
			"GetIsVipPlayer".Appoints<INotice>("Notice", null);
		}

		private void RefreshPage()
		{
			ApplicationExtensions.Notify(ApplicationExtensions.GetDataProxy<ProfileProxy>(200), 412);
			StartGuide();
		}

		private void StartGuide()
		{
			var guideNotice = Pooling<GuideNotice>.From(null);
			// The guide request goes out on the MissionFSMState notice from a pooled GuideNotice
			// that is returned right after sending.
			guideNotice.GuideType = 4;
			guideNotice.Send((int)ALLNotice.MissionFSMState, false);
			Pooling<GuideNotice>.To(guideNotice, null);
		}

		public void SetStoreInfo(ref StoreItem item)
		{
			// Only these four fields are copied; the order id and the order type are set
			// separately.
			mActivityID = item.ActivityId;
			mNum = item.Num;
			mSaleNum = item.SaleNum;
			mPrice = item.OriginalPrice;
		}

		public void CollectOrderCreatedData(int noticeName)
		{
			CommonValueNotice<int> notice = new CommonValueNotice<int>();
			notice.SetValue(Num);
			notice.Send(noticeName, false);
			notice.Dispose();
		}

		public void CollectDataWhenPay(PaymentType type)
		{
			// Reads OrderId and Price, so SetOrderID and SetStoreInfo should run before payment
			// starts.
			string activityName = GetActivityNameByActID();
			// 埋点 - 2019重构 - 订单生成
			mTalkingDataSdk.OnChargeRequest(OrderId, activityName, Price, CurrencyType.CNY, 0d, type);
			string eventName = "创建订单: " + activityName;
			mTalkingDataSdk.OnEvent(eventName);
			mTalkingDataSdk.OnEvent("创建订单");
		}

		public string GetActivityNameByActID()
		{
			string activityName = "未知活动";
            // For example, PurchaseGift3Lessons with Num 5 gives "5课时"; unmatched ids get the
            // undefined-activity text with the id appended, so the starting value is never
            // returned.
            switch (ActivityID)
            {
				case (int)PurchaseActID.PurchaseGift3Lessons:
					activityName = Num + "课时";
					break;
				case (int)PurchaseActID.PurchaseGift120Lessons:
					activityName = "0元学 (120课时)";
					break;
				case (int)PurchaseActID.PurchaseGift30Lessons:
					activityName = "90课时 (限时优惠)";
					break;
				case (int)PurchaseActID.PurchaseGift10Lessons:
					activityName = "10课时";
					break;
				case (int)PurchaseActID.PurchaseGift30GivingLessons:
					activityName = "30课时（赠课时）";
					break;
				case (int)PurchaseActID.PurchaseGift60GivingLessons:
					activityName = "90课时（赠课时）";
					break;
				case (int)PurchaseActID.PurchaseGift10GivingLessons:
					activityName = "10课时（赠10课时）";
					break;
				default:
					activityName = "未定义活动: " + ActivityID;
					break;
            }
			return activityName;
		}

		public void SetToFirstPay()
		{
			mIsFirstPay = true;
		}

		public void SetOrderID(string value)
		{
			mOrderId = value;
		}

		public void SetOrderType(int value)
		{
			mOrderType = value;
		}

		public bool IsApplePayValid()
		{
			// The config is tested before the flag is read, so a missing config gives false.
			return mPlatformConf && mPlatformConf.GetBoolValue("is_apple_pay_valid");
		}

		public bool IsVisiblePayInfo()
		{
			return mPlatformConf && mPlatformConf.GetBoolValue("is_visable_pay_info");
		}

		public bool IsWechatPayValid()
		{
			return mPlatformConf && mPlatformConf.GetBoolValue("is_wechat_pay_valid");
		}

		public bool IsAliyPayValid()
		{
			return mPlatformConf && mPlatformConf.GetBoolValue("is_alipay_valid");
		}
	}
}
