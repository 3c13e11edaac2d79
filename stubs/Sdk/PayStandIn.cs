// Stand-in for a payment app's SDK (WeChat, Alipay): the app is not installed here, so nothing can be
// paid. Only a test's own call may switch it: IsInstalled makes the app present, whose payments then
// answer not completed ("cancel") unless IsPaid is set too ("success").
using System;
using UnityEngine;

public abstract class PayStandIn
{
    public bool IsInstalled;
    public bool IsPaid;

    public bool IsAppInstalled()
    {
        return IsInstalled;
    }

    public void SendPayRequest(string payInfo, Action<string> onResult)
    {
        Debug.Log(GetType().Name + " pay request: " + payInfo);
        onResult("{\"result\":\"" + (IsInstalled && IsPaid ? "success" : "cancel") + "\"}");
    }
}

/// <summary>Stand-in for the WeChat SDK (see PayStandIn).</summary>
public class WechatStandIn : PayStandIn, Jalnera.Applications.SDK.IWechatSDK
{
}

/// <summary>Stand-in for the Alipay SDK (see PayStandIn).</summary>
public class AlipayStandIn : PayStandIn, Jalnera.Applications.SDK.IAlipaySDK
{
}
