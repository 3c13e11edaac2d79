using System;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The WeChat SDK: whether the app is installed, and a payment with its result.
    /// </summary>
    public interface IWechatSDK
    {
        bool IsAppInstalled();
        void SendPayRequest(string payInfo, Action<string> onResult);
    }
}
