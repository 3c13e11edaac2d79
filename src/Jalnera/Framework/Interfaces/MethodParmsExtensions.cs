using Jalnera.AppointerIOC.IOC;
using System.Collections.Generic;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// Arguments for a handler called by name: "Name".Var(a).Var(b).VarEnd() queues a and b under the
    /// name and appoints the handler, which reads them back in order with GetVar. VarEnd frees what
    /// the handler left.
    /// </summary>
    public static class MethodParmsExtensions
    {
        private static Dictionary<string, Queue<object>> mVars = new Dictionary<string, Queue<object>>();

        public static string Var<T>(this string methodName, T value)
        {
            Queue<object> vars;
            if (!mVars.TryGetValue(methodName, out vars))
                mVars[methodName] = vars = new Queue<object>();
            vars.Enqueue(value);
            return methodName;
        }

        /// <summary>
        /// Queues T's default, to keep the place of an argument that is not given.
        /// </summary>
        public static string VarEmpty<T>(this string methodName)
        {
            return methodName.Var(default(T));
        }

        /// <summary>
        /// The next argument queued under the name; the default when there is none or it is not a T.
        /// </summary>
        public static T GetVar<T>(this string methodName, T defaultValue)
        {
            Queue<object> vars;
            if (!mVars.TryGetValue(methodName, out vars) || vars.Count == 0)
                return defaultValue;
            object value = vars.Dequeue();
            return value is T result ? result : defaultValue;
        }

        public static void ReleaseVars(this string methodName)
        {
            mVars.Remove(methodName);
        }

        /// <summary>
        /// Appoints the handler with no target.
        /// </summary>
        public static void VarEnd(this string methodName)
        {
            IOCManager.Appoint<INotice>(methodName);
            methodName.ReleaseVars();
        }

        /// <summary>
        /// Appoints the handler. For an interface, the target (or one resolved under the alias, stored
        /// back when isStore) is what it gets and what comes back; for a value, it goes in a holder
        /// resolved under the alias (Emit) and the holder's value comes back.
        /// </summary>
        public static T VarEnd<T>(this string methodName, string alias = "", T target = default(T), bool isStore = true)
        {
            T result = typeof(T).IsInterface
                ? IOCExtensions.Appoint(methodName, alias, target, isStore)
                : IOCManager.Emit<T>(methodName, target, alias);
            methodName.ReleaseVars();
            return result;
        }
    }
}
