/*
 * Currencies for charge requests to the analytics SDK; CNY is 0.
 */
namespace Jalnera.Applications.SDK
{
    public enum CurrencyType
    {
        CNY
    }
}
