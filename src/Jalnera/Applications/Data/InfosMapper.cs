using Jalnera.Applications.Interfaces;
using System.Collections.Generic;

namespace Jalnera.Applications.Data
{
    /// <summary>
    /// Infos by their names, each knowing its index in the mapper.
    /// </summary>
    public class InfosMapper<K, V> where V : class, IInfoMapItem<K>
    {
        private List<V> mInfos = new List<V>();

        public void Add(V info)
        {
            info.SetInfoIndex(mInfos.Count);
            mInfos.Add(info);
        }

        /// <summary>
        /// The info of that name; null when there is none.
        /// </summary>
        public V GetInfo(K name)
        {
            return mInfos.Find(info => EqualityComparer<K>.Default.Equals(info.GetInfoName(), name));
        }
    }
}
