using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// The loaded asset bundles by name, and the manifest that tells their dependencies.
    /// </summary>
    public class AssetBundlesManager : Singletons<AssetBundlesManager>
    {
        private KeyValueList<string, AssetBundle> mBundles = new KeyValueList<string, AssetBundle>();

        public const string CLIENT_CONFIG_AB = "client_confs/client_confs.ab";

        public AssetBundleManifest ABManifest { get; set; }

        /// <summary>
        /// The section of the client config (the "client_config" table of the client config bundle);
        /// null while the bundle is not loaded.
        /// </summary>
        public JSONObject GetClientConfig(string section)
        {
            TextAsset config = GetAsset<TextAsset>(CLIENT_CONFIG_AB, "client_config");
            return config == null ? null : JSONObject.Create(config.text)[section];
        }

        /// <summary>
        /// Keeps a loaded bundle under its name; one already kept under that name is unloaded first.
        /// </summary>
        public void AddAB(string abName, AssetBundle bundle)
        {
            AssetBundle old = mBundles[abName];
            if (old != null && old != bundle)
                old.Unload(false);
            mBundles[abName] = bundle;
        }

        public AssetBundle GetAB(ref string abName)
        {
            return mBundles[abName];
        }

        /// <summary>
        /// The asset from the bundle, or null when the bundle is not loaded or lacks it.
        /// </summary>
        public T GetAsset<T>(string abName, string assetName) where T : Object
        {
            AssetBundle bundle = GetAB(ref abName);
            return bundle != null ? bundle.LoadAsset<T>(assetName) : null;
        }

        public void UnloadAB(string abName, bool unloadAllLoadedObjects = false)
        {
            AssetBundle bundle = mBundles[abName];
            if (bundle == null)
                return;
            mBundles.Remove(abName);
            bundle.Unload(unloadAllLoadedObjects);
        }

        public void UnloadABList(ref List<string> abNames, bool unloadAllLoadedObjects = false)
        {
            if (abNames == null)
                return;
            foreach (var abName in abNames)
                UnloadAB(abName, unloadAllLoadedObjects);
        }
    }
}
