using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// Base of the app's data proxies: its id, its observers, and the config tables it reads.
    /// </summary>
    public class DataProxy : IProxy
    {
        private List<IObserver> mObservers = new List<IObserver>();

        public DataProxy(int proxyName)
        {
            ProxyName = proxyName;
        }

        public int ProxyName { get; private set; }

        public void Register(IObserver observer)
        {
            if (!mObservers.Contains(observer))
                mObservers.Add(observer);
        }

        public void UnRegister(IObserver observer)
        {
            mObservers.Remove(observer);
        }

        public void Notify(INotice notice)
        {
            foreach (var observer in mObservers.ToArray())
                observer.Notify(notice);
        }

        /// <summary>
        /// The loaded config table of that id, or null.
        /// </summary>
        public ModelConfigBase GetTabelModel(int tableId)
        {
            return Singletons<DataManager>.Instance.GetTabelModel(tableId);
        }
    }
}
