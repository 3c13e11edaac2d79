using System.Collections.Generic;
using Jalnera.Framework.Tools;

namespace Jalnera.Applications.SDK
{
    /// <summary>
    /// The platform's SDKs, handed in by the platform (the host) and found by their interface.
    /// </summary>
    public class SDKManager : Singletons<SDKManager>
    {
        private List<object> mSDKs = new List<object>();

        public void AddSDK(object sdk)
        {
            mSDKs.Add(sdk);
        }

        /// <summary>
        /// The SDK that implements T; null when the platform has none.
        /// </summary>
        public T GetSDK<T>() where T : class
        {
            foreach (var sdk in mSDKs)
                if (sdk is T found)
                    return found;
            return null;
        }
    }
}
