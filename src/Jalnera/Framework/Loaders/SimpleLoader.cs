using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// A queue of bundle and config loads. Each bundle is read from the app's writable folder when an
    /// update put it there, else from the shipped data, and handed to AssetBundlesManager. OnLoaded
    /// runs each time the started queue has run out and every load has ended (on the next frame); an
    /// auto-release loader then disposes itself. A loaded resource of the server's version list is
    /// recorded in PlayerLocalData as the version the app holds.
    /// </summary>
    public class SimpleLoader : ICommonLoader
    {
        private const string ART_DIR = "AB_Res/res/";
        private static int mLoaderCount;
        private LoadQueue mQueue = new LoadQueue();
        private List<AssetsLoader> mLoaders = new List<AssetsLoader>();
        /// <summary>
        /// The resources of the server's version list queued, by bundle name.
        /// </summary>
        private KeyValueList<string, IResVersionInfo> mResInfos = new KeyValueList<string, IResVersionInfo>();
        private int mWaitingCount;
        private bool mIsStarted;

        public SimpleLoader()
        {
            LoadID = "SimpleLoader" + (mLoaderCount++);
            LoadedABNames = new List<string>();
            mQueue.OnUnitCompleted = unit => CheckLoaded();
        }

        public string LoadID { get; private set; }
        public Action<SimpleLoader> OnLoaded { get; set; }
        public bool IsAutoRelease { get; set; }
        public List<string> LoadedABNames { get; private set; }

        /// <summary>
        /// The queue; QueueSize counts the units not finished yet.
        /// </summary>
        public IQueueExecuter Assets
        {
            get { return mQueue; }
        }

        /// <summary>
        /// Queues a bundle; one that is loaded already is skipped unless isLoadAlway.
        /// </summary>
        public void AddABUpdate(string abName, string dynamicLoadName = "", bool isStartLoad = true, bool isLoadAlway = false)
        {
            if (isLoadAlway || Singletons<AssetBundlesManager>.Instance.GetAB(ref abName) == null)
            {
                AssetsLoader loader = Pooling<AssetsLoader>.From();
                loader.Reinit(GetResURL(abName));
                loader.ABLoadName = abName;
                loader.Responder = new AssetsLoaderResponder(OnABLoaded, OnABFailed);
                mLoaders.Add(loader);
                mWaitingCount++;
                mQueue.Add(loader);
            }
            if (isStartLoad)
                StartLoad();
        }

        /// <summary>
        /// Queues a config bundle (the tables of the resource version's name).
        /// </summary>
        public void AddConfigUpdate(string abName, string resVersionName, bool isStartLoad = true, bool isLoadAlway = false)
        {
            AddABUpdate(abName, resVersionName, isStartLoad, isLoadAlway);
        }

        /// <summary>
        /// Queues a resource of the server's version list, loaded again even when it is loaded: its
        /// bundle is its path without the art folder "AB_Res/res/". Started with the queue.
        /// </summary>
        public void AddLoad(ref IResVersionInfo info)
        {
            string dir = info.ResourceDir;
            int art = dir.IndexOf(ART_DIR, StringComparison.Ordinal);
            string abName = art < 0 ? dir : dir.Substring(art + ART_DIR.Length);
            mResInfos[abName] = info;
            AddABUpdate(abName, info.ResourceName, false, true);
        }

        /// <summary>
        /// Queues a bundle by name (load type 0: config, else bundle), started with the queue.
        /// </summary>
        public void AddLoad(int loadType, string abName)
        {
            if (loadType == 0)
                AddConfigUpdate(abName, abName, false);
            else
                AddABUpdate(abName, abName, false);
        }

        public void StartLoad()
        {
            mIsStarted = true;
            mQueue.Commit();
        }

        public void Dispose()
        {
            foreach (var loader in mLoaders)
                loader.Dispose();
            mLoaders.Clear();
            mResInfos.Clear();
            mQueue.Dispose();
            OnLoaded = null;
            mIsStarted = false;
        }

        /// <summary>
        /// A loader for the items (load type 0: config, else bundle), started when isStartLoad.
        /// </summary>
        public static SimpleLoader GetSimpleLoaderWithResItems(SimpleLoaderResItem[] items, Action<SimpleLoader> onLoaded, bool isAutoRelease, bool isStartLoad)
        {
            SimpleLoader loader = new SimpleLoader { OnLoaded = onLoaded, IsAutoRelease = isAutoRelease };
            foreach (var item in items)
            {
                if (item.LoadType == 0)
                    loader.AddConfigUpdate(item.ABName, item.DynamicLoadName, false, item.LoadAlway);
                else
                    loader.AddABUpdate(item.ABName, item.DynamicLoadName, false, item.LoadAlway);
            }
            if (isStartLoad)
                loader.StartLoad();
            return loader;
        }

        private static string GetResURL(string abName)
        {
            string path = StringUtils.ResourceReadWritePath(StringUtils.PATH_SYMBOL, abName);
            return File.Exists(path) ? path : StringUtils.ResourceReadOnlyPath(StringUtils.PATH_SYMBOL, abName);
        }

        private void OnABLoaded(AssetsLoader loader)
        {
            Singletons<AssetBundlesManager>.Instance.AddAB(loader.ABLoadName, loader.Assets);
            if (!LoadedABNames.Contains(loader.ABLoadName))
                LoadedABNames.Add(loader.ABLoadName);
            if (mResInfos.IsContainsKey(loader.ABLoadName))
                Singletons<PlayerLocalData>.Instance.SetResVersion(mResInfos[loader.ABLoadName]);
            LoadEnded();
        }

        private void OnABFailed(AssetsLoader loader)
        {
            Debug.LogError("error: Bundle not loaded: " + loader.ABLoadName + ", " + loader.LoadError);
            LoadEnded();
        }

        private void LoadEnded()
        {
            mWaitingCount--;
            CheckLoaded();
        }

        private bool IsLoaded
        {
            get { return mIsStarted && mWaitingCount == 0 && mQueue.QueueSize == 0; }
        }

        /// <summary>
        /// OnLoaded comes on the next frame, so the loads added in this one (after a bundle that was
        /// loaded already) are part of the same batch.
        /// </summary>
        private void CheckLoaded()
        {
            if (IsLoaded)
                GameUpdater.Instance.CallLater(OnQueueLoaded);
        }

        private void OnQueueLoaded(int time)
        {
            if (!IsLoaded)
                return;
            mIsStarted = false;
            OnLoaded?.Invoke(this);
            if (IsAutoRelease)
                Dispose();
        }

        /// <summary>
        /// Runs its units one after another: the next starts when the current one calls QueueNext.
        /// </summary>
        private class LoadQueue : IQueueExecuter
        {
            private List<IQueueExecuter> mUnits = new List<IQueueExecuter>();
            private IQueueExecuter mCurrent;

            public void Add(IQueueExecuter unit)
            {
                unit.OnNextUnit = OnUnitNext;
                mUnits.Add(unit);
            }

            public void Commit()
            {
                if (mCurrent == null)
                    QueueNext();
            }

            public void QueueNext()
            {
                if (mUnits.Count == 0)
                {
                    mCurrent = null;
                    OnUnitCompleted?.Invoke(this);
                    return;
                }
                mCurrent = mUnits[0];
                mUnits.RemoveAt(0);
                mCurrent.Commit();
            }

            private void OnUnitNext(IQueueExecuter unit)
            {
                if (unit == mCurrent)
                    QueueNext();
            }

            public void Dispose()
            {
                mUnits.Clear();
                mCurrent = null;
            }

            public int QueueSize => mUnits.Count + (mCurrent != null ? 1 : 0);
            public QueueNextUnit OnNextUnit { get; set; }
            public QueueUnitCompleted OnUnitCompleted { get; set; }
            public QueueUnitExecuted OnUnitExecuted { get; set; }
            public Action ActionUnit { get; set; }
            public MethodElement MethodUnit { get; set; }
        }
    }
}
