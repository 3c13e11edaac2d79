using System.Collections.Generic;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// Pools of game objects by id: a pooled object is hidden until taken again; a pool keeps at most
    /// its maximum, and what it cannot keep is destroyed.
    /// </summary>
    public class GameObjectPoolManager : Singletons<GameObjectPoolManager>
    {
        private KeyValueList<int, List<Component>> mPools = new KeyValueList<int, List<Component>>();
        private KeyValueList<int, int> mMax = new KeyValueList<int, int>();

        public void SetPoolMax(int poolID, int max)
        {
            mMax[poolID] = max;
        }

        /// <summary>
        /// A pooled object, or a new one made from the template under the parent.
        /// </summary>
        public T FromComponentPool<T>(int poolID, ref T template, Transform parent) where T : Component
        {
            List<Component> pool = mPools[poolID];
            if (pool != null && pool.Count > 0)
            {
                var item = (T)pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                return item;
            }
            return Object.Instantiate(template, parent);
        }

        public void ToPool(int poolID, Component item)
        {
            List<Component> pool = mPools[poolID];
            if (pool == null)
                mPools[poolID] = pool = new List<Component>();
            if (pool.Count < mMax[poolID])
            {
                item.gameObject.SetActive(false);
                pool.Add(item);
            }
            else
            {
                Object.Destroy(item.gameObject);
            }
        }

        public void CleanPool(int poolID)
        {
            List<Component> pool = mPools[poolID];
            if (pool == null)
                return;
            foreach (var item in pool)
                if (item != null)
                    Object.Destroy(item.gameObject);
            mPools.Remove(poolID);
        }
    }
}
