/*
 * Payment channels; the number is sent as the order's pay_channel field.
 */
namespace Jalnera.Applications.ProjectEvents
{
    public enum PayChannel
    {
        PayWithWechat = 1,
        PayWithAlipay = 2
    }
}
