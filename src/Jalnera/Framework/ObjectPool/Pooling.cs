using Jalnera.Framework.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Jalnera.Framework.ObjectPool
{
    /// <summary>
    /// A pool of T: From hands out a kept instance or a new one, To reverts an instance (IPoolItem) and
    /// keeps it for the next From. Only instances handed out by From count as used.
    /// </summary>
    public class Pooling<T> : IPoolingCommon where T : class, new()
    {
        /// <summary>
        /// The pool as an IPoolingCommon, for containers that register T.
        /// </summary>
        public static readonly Pooling<T> Instance = new Pooling<T>();
        private static readonly Stack<T> mFree = new Stack<T>();
        /// <summary>
        /// The instances handed out, by reference; one that is never returned is not kept alive here.
        /// </summary>
        private static readonly ConditionalWeakTable<T, object> mUsed = new ConditionalWeakTable<T, object>();

        /// <summary>
        /// A kept instance or a new one; onFrom, when given, sets it up.
        /// </summary>
        public static T From(Action<T> onFrom = null)
        {
            T item = mFree.Count > 0 ? mFree.Pop() : new T();
            mUsed.AddOrUpdate(item, null);
            onFrom?.Invoke(item);
            return item;
        }

        /// <summary>
        /// Reverts the instance and keeps it; onTo, when given, runs after the revert. An instance that
        /// is not in use (null, already returned) is ignored.
        /// </summary>
        public static void To(T item, Action<T> onTo = null)
        {
            if (item == null || !mUsed.Remove(item))
                return;
            if (item is IPoolItem poolItem)
                poolItem.Revert();
            onTo?.Invoke(item);
            mFree.Push(item);
        }

        public static bool IsUsed(T item)
        {
            return item != null && mUsed.TryGetValue(item, out _);
        }

        /// <summary>
        /// Takes the instance back when it came from the pool; false when it did not.
        /// </summary>
        public static bool CheckAndRevert(T item)
        {
            if (!IsUsed(item))
                return false;
            To(item);
            return true;
        }

        public object FromPooling()
        {
            return From();
        }

        public void ToPooling(ref IPoolItem item)
        {
            To(item as T);
        }
    }
}
