using Jalnera.Framework.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// Shared helpers of the framework.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Hands the object to GameUpdater (isAdd) or takes it away.
        /// </summary>
        public static void SetUpdater(IUpdate target, bool isAdd = true)
        {
            if (target == null)
                return;
            if (isAdd)
                GameUpdater.Instance.AddUpdater(target);
            else
                GameUpdater.Instance.RemoveUpdater(target);
        }

        #region Reclaim
        /// <summary>
        /// Disposes the object; null is ignored.
        /// </summary>
        public static void Reclaim(IDispose target)
        {
            if (target != null)
                target.Dispose();
        }

        /// <summary>
        /// Empties the array (disposing its items first when asked) and lets the caller's reference go.
        /// </summary>
        public static void Reclaim<T>(ref T[] target, bool isDisposeItems = false, bool isKeep = false)
        {
            if (target != null && isDisposeItems)
                foreach (var item in target)
                    Reclaim(item as IDispose);
            target.Clean();
            if (!isKeep)
                target = null;
        }

        public static void Reclaim<T>(ref List<T> target, bool isDisposeItems = false, bool isKeep = false)
        {
            if (target != null)
            {
                if (isDisposeItems)
                    foreach (var item in target)
                        Reclaim(item as IDispose);
                target.Clear();
            }
            if (!isKeep)
                target = null;
        }

        /// <summary>
        /// Empties the list, disposing its values and keys first when asked, and lets the reference go.
        /// </summary>
        public static void Reclaim<K, V>(ref KeyValueList<K, V> target, bool isDisposeValues = false, bool isDisposeKeys = false)
        {
            if (target != null)
            {
                foreach (var key in target.Keys)
                {
                    if (isDisposeValues)
                        Reclaim(target[key] as IDispose);
                    if (isDisposeKeys)
                        Reclaim(key as IDispose);
                }
                target.Clear(true);
            }
            target = null;
        }
        #endregion

        /// <summary>
        /// Puts the elements of from into target in place of its own; isClearFrom empties from.
        /// </summary>
        public static void CloneFrom<T>(ref List<T> target, ref List<T> from, bool isClearFrom)
        {
            if (target == null)
                target = new List<T>();
            target.Clear();
            target.AddRange(from);
            if (isClearFrom)
                from.Clear();
        }

        public static Vector3 V3(float x, float y, float z)
        {
            return new Vector3(x, y, z);
        }
    }
}
