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
    }
}
