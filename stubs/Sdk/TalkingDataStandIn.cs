// Stand-in for the analytics SDK (TalkingData): it logs each event, order and payment the game
// reports, one line each.
using Jalnera.Applications.SDK;
using UnityEngine;

public class TalkingDataStandIn : ITalkingDataSDK
{
    public void OnEvent(string eventName)
    {
        Debug.Log("analytics event: " + eventName);
    }

    public void OnChargeRequest(string orderId, string iapId, float currencyAmount, CurrencyType currencyType, double virtualCurrencyAmount, PaymentType paymentType)
    {
        Debug.Log("analytics order: " + orderId + " " + iapId + " " + currencyAmount + " " + currencyType + " " + paymentType);
    }

    public void OnChargeSuccess(string orderId)
    {
        Debug.Log("analytics paid: " + orderId);
    }
}
