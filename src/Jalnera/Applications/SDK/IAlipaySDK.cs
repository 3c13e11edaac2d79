using System;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The Alipay SDK: whether the app is installed, and a payment with its result.
    /// </summary>
    public interface IAlipaySDK
    {
        bool IsAppInstalled();
        void SendPayRequest(string payInfo, Action<string> onResult);
    }
}
