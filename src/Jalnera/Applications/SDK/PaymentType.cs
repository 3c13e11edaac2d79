/*
 * Payment methods for analytics charge requests; numbered from 0, unlike PayChannel.
 */
namespace Jalnera.Applications.SDK
{
    public enum PaymentType
    {
        Wechat,
        Alipay,
        ApplePay
    }
}
