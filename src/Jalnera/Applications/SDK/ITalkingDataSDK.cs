namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The analytics SDK: the app's events by name, and its orders and payments.
    /// </summary>
    public interface ITalkingDataSDK
    {
        void OnEvent(string eventName);
        void OnChargeRequest(string orderId, string iapId, float currencyAmount, CurrencyType currencyType, double virtualCurrencyAmount, PaymentType paymentType);
        void OnChargeSuccess(string orderId);
    }
}
