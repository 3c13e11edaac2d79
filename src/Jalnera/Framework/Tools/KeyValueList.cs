using System.Collections.Generic;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// A map that keeps its keys in the order they were added; Keys is that list, so entries can be
    /// read by index. Setting a missing key through the indexer adds it.
    /// </summary>
    public class KeyValueList<K, V>
    {
        private List<K> mKeys = new List<K>();
        private Dictionary<K, V> mValues = new Dictionary<K, V>();

        public List<K> Keys { get { return mKeys; } }

        public int Size { get { return mKeys.Count; } }

        /// <summary>
        /// A missing key reads as the default value.
        /// </summary>
        public V this[K key]
        {
            get { return GetValue(key); }
            set { Put(key, value); }
        }

        public void Put(K key, V val)
        {
            if (!mValues.ContainsKey(key))
                mKeys.Add(key);
            mValues[key] = val;
        }

        public V GetValue(K key)
        {
            V val;
            mValues.TryGetValue(key, out val);
            return val;
        }

        public bool IsContainsKey(K key)
        {
            return key != null && mValues.ContainsKey(key);
        }

        public bool Remove(K key)
        {
            if (!IsContainsKey(key))
                return false;
            mValues.Remove(key);
            mKeys.Remove(key);
            return true;
        }

        /// <summary>
        /// Removes every entry; isRelease also lets go of the storage, for a list that is done with.
        /// </summary>
        public void Clear(bool isRelease = false)
        {
            if (isRelease)
            {
                mKeys = new List<K>();
                mValues = new Dictionary<K, V>();
                return;
            }
            mKeys.Clear();
            mValues.Clear();
        }
    }
}
