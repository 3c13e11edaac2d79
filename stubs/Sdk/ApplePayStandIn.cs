// Stand-in for Apple's in-app purchase: there is no App Store here, so paying is never possible.
using System;
using Jalnera.Applications.SDK;

public class ApplePayStandIn : IApplePaySDK
{
    public void Init(int[] productIds, Action<bool, string> onResult)
    {
        onResult(false, "no App Store");
    }
}
