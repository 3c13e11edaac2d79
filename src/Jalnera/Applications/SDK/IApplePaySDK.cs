using System;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// Apple's in-app purchase: set up with the products; the result tells whether paying is
    /// possible, with an error code when not.
    /// </summary>
    public interface IApplePaySDK
    {
        void Init(int[] productIds, Action<bool, string> onResult);
    }
}
