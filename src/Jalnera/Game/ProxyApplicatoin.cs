using Jalnera.Framework.Managers;

namespace Jalnera.Game
{
    /// <summary>
    /// The application's data.
    /// </summary>
    public class ProxyApplicatoin : DataProxy
    {
        public ProxyApplicatoin() : base((int)DataProxyType.Application)
        {
        }

        /// <summary>
        /// The user's activities, as the server last listed them.
        /// </summary>
        public JSONObject Activities { get; set; }
    }
}
