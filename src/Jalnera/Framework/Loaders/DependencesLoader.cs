/*
 * Loads a bundle together with its dependencies through one SimpleLoader, then reports back and
 * keeps the names of the loaded bundles so they can be unloaded later. Load reads the dependency
 * list from the AssetBundlesManager manifest, registers each dependency, and then registers the
 * main bundle with the final flag set. OnAssetsLoaded stores LoadedABNames and calls the caller's
 * callback. Unload passes those names to the manager, and Dispose reclaims the loader unless it
 * releases itself.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 依赖加载器
    /// </summary>
    public class DependencesLoader : IDispose
    {
        public List<string> LoadedABNames { get; private set; }

        private string mMainAssetName;
        private ICommonLoader mLoader;
        private Action<ICommonLoader> mOnLoaded;

        //加载指定ab包名对应的包
        public void Load(string ABName, Action<ICommonLoader> loaded = null, bool isAutoReleaseLoader = false)
        {
            mMainAssetName = ABName;
            // Names must contain '/', and the short name is the second segment: "ui/login" gives
            // "login". A name with no '/' throws IndexOutOfRangeException here.
            string mainShortName = mMainAssetName.Split('/')[1];
            mOnLoaded = loaded;

            mLoader = new SimpleLoader() { OnLoaded = OnAssetsLoaded };
            mLoader.IsAutoRelease = isAutoReleaseLoader;
            string[] singleName = null;
            string[] dependencesName = Singletons<AssetBundlesManager>.Instance.ABManifest.GetAllDependencies(mMainAssetName);
            int i = 0, count = dependencesName.Length;
            for (; i < count; i++)
            {
                singleName = dependencesName[i].Split('/');
                // Each dependency is split the same way and added before the main bundle.
                mLoader.AddABUpdate(dependencesName[i], singleName[1]);
            }

            // The main bundle is added last and is the only one flagged true.
            mLoader.AddABUpdate(mMainAssetName, mainShortName, true);

            Utils.Reclaim(ref singleName);
            Utils.Reclaim(ref dependencesName);
        }

        private void OnAssetsLoaded(ICommonLoader target)
        {
            // Stored before the callback, so the callback can already call Unload.
            LoadedABNames = target.LoadedABNames;
            mOnLoaded?.Invoke(target);

            // An auto-release loader is only dropped here, never reclaimed by this class. The
            // callback may have disposed this class, which drops the loader.
            if (mLoader != null && mLoader.IsAutoRelease)
            {
                mLoader = null;
            }
        }

        //卸下所有AB包
        public void Unload()
        {
            if (LoadedABNames != null)
            {
                // A local copy is needed because UnloadABList takes the list by ref; the list is
                // reclaimed afterwards and the property is cleared.
                List<string> list = LoadedABNames;
                Singletons<AssetBundlesManager>.Instance.UnloadABList(ref list);
                Utils.Reclaim(ref list);
                LoadedABNames = null;
            }
        }

        public void UnloadAndDispose()
        {
            Unload();
            Dispose();
        }

        public void Dispose()
        {
            // Auto-release loaders are left alone here.
            if (mLoader != null && mLoader.IsAutoRelease == false)
            {
                Utils.Reclaim(mLoader);
                mLoader = null;
            }

            mMainAssetName = string.Empty;
            mOnLoaded = null;
        }
    }
}
