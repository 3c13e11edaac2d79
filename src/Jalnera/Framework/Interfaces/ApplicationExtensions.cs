using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// The app's data proxies: finding one by id, and telling its observers of a change.
    /// </summary>
    public static class ApplicationExtensions
    {
        public static T GetDataProxy<T>(int name) where T : IProxy
        {
            return Singletons<DataManager>.Instance.GetDataProxy<T>(name);
        }

        /// <summary>
        /// Tells the proxy's observers that its data changed: a notice named after the proxy, holding
        /// the changed values.
        /// </summary>
        public static void DataChanged(this IProxy proxy, params string[] keys)
        {
            var notice = new CommonValueNotice<string[]>();
            notice.SetValue(keys);
            notice.SetNoticeName(proxy.ProxyName);
            proxy.Notify(notice);
            notice.Dispose();
        }
    }
}
