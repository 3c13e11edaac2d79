using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Managers;
using System.Reflection;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// Short forms of IOCManager's calls.
    /// </summary>
    public static class IOCExtensions
    {
        public static T Resolve<T>(string alias = "", string resolverName = "")
        {
            return IOCManager.Resolve<T>(alias, resolverName);
        }

        public static bool Store<T>(string alias, T item)
        {
            return IOCManager.Store<T>(alias, item as IPoolItem);
        }

        /// <summary>
        /// Calls the handler appointed as key with the target; with no target, one is resolved under
        /// the alias and stored back after the call.
        /// </summary>
        public static T Appoints<T>(this string key, string alias = "", T target = default(T))
        {
            return Appoint(key, alias, target, true);
        }

        internal static T Appoint<T>(string key, string alias, T target, bool isStore)
        {
            bool isResolved = false;
            if (target == null && !string.IsNullOrEmpty(alias))
            {
                target = IOCManager.Resolve<T>(alias);
                isResolved = target != null;
            }
            T result = IOCManager.Appoint<T>(key, target);
            if (isResolved && isStore)
                IOCManager.Store<T>(alias, target as IPoolItem);
            return result;
        }

        /// <summary>
        /// Hands the value to the handler appointed as key in a holder resolved under the alias, and
        /// gives back the holder's value after the call.
        /// </summary>
        public static T Emit<T>(this string key, T target = default(T), string alias = "", string appointAlias = "")
        {
            return IOCManager.Emit<T>(key, target, alias, appointAlias);
        }

        /// <summary>
        /// Adds the handler for the notice its RegisterNotification names.
        /// </summary>
        public static void AddNotices(NoticeDelegate handler)
        {
            IOCManager.AddNotices(handler);
        }

        /// <summary>
        /// The sender adds its handler for the notice its RegisterNotification names.
        /// </summary>
        public static void AddNotices(this INoticeSender sender, NoticeDelegate handler)
        {
            IOCManager.AddNotices(handler);
        }

        public static void RemoveNotices(NoticeDelegate handler)
        {
            RegisterNotification attribute = handler?.Method.GetCustomAttribute<RegisterNotification>();
            if (attribute != null)
                IOCManager.RemoveNotices(attribute.NoticeName, handler);
        }
    }
}
