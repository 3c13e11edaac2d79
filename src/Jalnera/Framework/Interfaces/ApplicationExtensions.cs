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
        /// Sends the notice, under that name, to the proxy's observers.
        /// </summary>
        public static void Notify(this INotice notice, IProxy proxy, int noticeName)
        {
            notice.SetNoticeName(noticeName);
            proxy.Notify(notice);
        }

        /// <summary>
        /// Sends a plain notice of that name to the proxy's observers.
        /// </summary>
        public static void Notify(IProxy proxy, int noticeName)
        {
            new Notice().Notify(proxy, noticeName);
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
