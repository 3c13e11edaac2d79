using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// The app's data: the proxies by id, and the config tables by id, read from the config bundles
    /// (each table a text asset named after its id).
    /// </summary>
    public class DataManager : Singletons<DataManager>
    {
        private KeyValueList<int, IProxy> mProxies = new KeyValueList<int, IProxy>();
        private KeyValueList<int, ModelConfigBase> mTables = new KeyValueList<int, ModelConfigBase>();

        public void AddProxy(IProxy proxy)
        {
            mProxies[proxy.ProxyName] = proxy;
        }

        /// <summary>
        /// The proxy of that id; the default when there is none.
        /// </summary>
        public T GetDataProxy<T>(int name) where T : IProxy
        {
            return mProxies[name] is T proxy ? proxy : default(T);
        }

        /// <summary>
        /// Reads the tables of a config bundle; a table read before under the same id is replaced.
        /// </summary>
        public void AddConfigs(AssetBundle bundle)
        {
            foreach (var name in bundle.GetAllAssetNames())
            {
                int tableId;
                TextAsset table = bundle.LoadAsset<TextAsset>(name);
                if (table != null && int.TryParse(name, out tableId))
                    mTables[tableId] = new ModelConfigBase(JSONObject.Create(table.text));
            }
        }

        public ModelConfigBase GetTabelModel(int tableId)
        {
            return mTables[tableId];
        }
    }
}
