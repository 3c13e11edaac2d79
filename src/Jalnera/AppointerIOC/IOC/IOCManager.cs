/*
 * Keeps a registry that links interface types and string aliases to IOC containers, and routes
 * resolve, appoint, pooling and notice calls to the right container. Containers passed to Add are
 * queued and are not usable right away. On later updates the queue is copied, sorted by
 * ContainerInitPriority, started, then finished, and after that the ready callbacks fire. Each
 * lookup builds a pooled ContainerID from an integer id and an alias, then searches one of three
 * ContainerRef caches chosen by mode. ContainerRef hands that ID back to the pool after Get or
 * Remove. On the application-exit notice, every cache is cleared and every started container is
 * disposed.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Jalnera.AppointerIOC.IOC
{
    /// <summary>
    /// 这是游戏各个模块关系的管理中心
    /// 游戏各个模块的interface会通过 IOCManager.**** 方法注册到本管理中心
    /// 各模块必须继承IContainer
    /// 逻辑模块之间要进行交互必须通过此管理类 不准直接引用相互的类
    /// </summary>
    public class IOCManager : Singletons<IOCManager>
    {
        /// <summary>
        /// Integer ids for concrete types, handed out through GetResolveTypeKey.
        /// </summary>
        public AutoID<Type> typeMap = new AutoID<Type>();
        /// <summary>
        /// Integer ids for interface types. Resolve, AddResolve, RemoveResolve, SetAppoint and
        /// Store use these ids as the resolveID of their ContainerID.
        /// </summary>
        public AutoID<Type> interfaceTypeMap = new AutoID<Type>();
        /// <summary>
        /// Integer ids for alias strings. They are the keys of mContainerCachedTypesByAlias.
        /// </summary>
        public AutoID<string> aliasMap = new AutoID<string>();
        /// <summary>
        /// Integer ids for appoint names. Appoint and AppointAndRemove use them as the resolveID
        /// when looking in the appointer cache.
        /// </summary>
        public AutoID<string> appointerNamesMap = new AutoID<string>();
        /// <summary>
        /// Started containers, keyed by ContainerName. Entries are added only in
        /// SortContainerForPriority and are disposed on application exit.
        /// </summary>
        KeyValueList<string, IContainerIOC> mContainerList = new KeyValueList<string, IContainerIOC>();

        /// <summary>
        /// Container lookups made by Resolve, AddResolve, RemoveResolve and Store. MODE_RESOLVER
        /// selects it.
        /// </summary>
        private ContainerRef mContainerCacheByResolverID = new ContainerRef();
        /// <summary>
        /// Cache selected by MODE_RESOLVING. The shown code reaches it only through the mode-based
        /// Get, Add and Remove methods.
        /// </summary>
        private ContainerRef mContainerCacheByResolvingID = new ContainerRef();
        /// <summary>
        /// Container lookups made by Appoint and AppointAndRemove, keyed by appoint-name id and
        /// appoint name. MODE_APPOINTER selects it.
        /// </summary>
        private ContainerRef mContainerCacheByAppointerID = new ContainerRef();
        /// <summary>
        /// Maps an alias id to the interface type first registered under that alias. Later
        /// registrations under the same alias never overwrite it.
        /// </summary>
        private KeyValueList<int, Type> mContainerCachedTypesByAlias = new KeyValueList<int, Type>();
        /// <summary>
        /// Maps an interface type to the first alias AddDefaultInterfaceType saw for it. That alias
        /// may be the type's FullName when none was given.
        /// </summary>
        private KeyValueList<Type, String> mDefaultInterfaceTypeAlias = new KeyValueList<Type, string>();

        /// <summary>
        /// Mode values accepted by GetContainerByResolveKey, AddContainerInfoKey and
        /// RemoveContainerInfoKey to choose one of the three caches.
        /// </summary>
        public const int MODE_RESOLVER = 0;
        public const int MODE_RESOLVING = 1;
        public const int MODE_APPOINTER = 2;

        /// <summary>
        /// Shared across all instances so that each interface type's FullName is read once and then
        /// reused as its default alias.
        /// </summary>
        static KeyValueList<Type, String> fullNameCaches = new KeyValueList<Type, string>();
        /// <summary>
        /// Containers queued by AddContainer that the scheduled check has not yet picked up.
        /// </summary>
        List<IContainerIOC> mNewContainers = new List<IContainerIOC>();
        /// <summary>
        /// Scratch list used by CheckContainerList while copying the queue.
        /// </summary>
        List<IContainerIOC> mWillCheckContainers = new List<IContainerIOC>();
        /// <summary>
        /// Containers waiting to be sorted, started and finished. Items stay here until a sort pass
        /// runs with no new containers queued.
        /// </summary>
        List<IContainerIOC> mWillSortContainers = new List<IContainerIOC>();
        /// <summary>
        /// Ready callbacks. They are invoked once at the end of a completed sort pass and then
        /// cleared.
        /// </summary>
        public Action OnContainerFinished;
        /// <summary>
        /// True while a CheckContainerList call is scheduled, so a burst of AddContainer calls
        /// schedules it only once.
        /// </summary>
        private bool mCanCheckContaienrs;
        #region 后执行方法移除容器
        /// <summary>
        /// Scratch field that the mode switches fill before they touch a cache. A mode value
        /// matching no constant leaves it on whatever the previous call chose.
        /// </summary>
        private ContainerRef mTempContainerCacheMap;
        #endregion
        /// <summary>
        /// Cached typeof(ContainerInitPriority), so AddContainer does not rebuild it on every call.
        /// </summary>
        private Type mInitPriorType;
        private ContainerInitPriority mPriorAttributesItem;
        private object[] mInitPriorAttrs;
        public IOCManager()
        {
            // Sets the attribute type once, for later reflection calls in AddContainer.
            mInitPriorType = typeof(ContainerInitPriority);
        }
        /// <summary>
        /// 添加一个IOC管理容器
        /// 这个是把管理引用存储到此管理类里
        /// 在游戏初始化时调用
        /// 容器类需要在此容器里初始化
        /// </summary>
        /// <param name="container"></param>
        public void AddContainer(IContainerIOC container)
        {
            // Only names already started are checked here. Duplicates still waiting in the queue
            // are filtered later, when the sort pass starts containers.
            if (mContainerList.IsContainsKey(container.ContainerName))
            {
                return;
            }
            if (container == null)
            {
                container = new ContainerIOC();
            }
            // Reads a ContainerInitPriority declared directly on the container's class (inherit is
            // false). When it is present, its Priority overwrites the container's init priority;
            // otherwise the container keeps the value it already had.
            mInitPriorAttrs = container.GetType().GetCustomAttributes(mInitPriorType, false);
            if (mInitPriorAttrs.Length > 0)
            {
                mPriorAttributesItem = (mInitPriorAttrs[0] as ContainerInitPriority);
                if (mPriorAttributesItem != null)
                {
                    container.ContainerInitPrioriity = mPriorAttributesItem.Priority;
                }

            }
            // The container is only queued here. Start and Finish run later, once
            // CheckContainerList and SortContainerForPriority have executed on later updates.
            mNewContainers.Add(container);
            // --- 在完成所有容器异步执行初始化绑定后需要执行删除方法
            // --- 这个动作应该第一时间执行
            if (!mCanCheckContaienrs)
            {
                // The first add after a check has run schedules a new check. Adds that follow
                // before it runs just join the queue.
                mCanCheckContaienrs = true;
                GameUpdater.Instance.CallLater(CheckContainerList);
            }
            // Drops the reflection result so the shared field does not keep the attribute array
            // alive.
            mInitPriorAttrs = null;
        }
        /// <summary>
        /// Scheduled by AddContainer. Copies the queued containers through Utils.CloneFrom, moves
        /// the non-null ones into mWillSortContainers, resets the scheduling flag so a new Add can
        /// schedule again, and schedules the sort for a later update.
        /// </summary>
        void CheckContainerList(int time)
        {
            Utils.CloneFrom(ref mWillCheckContainers, ref mNewContainers, true);
            var len = mWillCheckContainers.Count;
            if (len > 0)
            {
                IContainerIOC item = null;
                for (int i = 0; i < len; ++i)
                {
                    item = mWillCheckContainers[i];
                    if (item != null)
                    {
                        mWillSortContainers.Add(item);
                    }
                }
            }
            mWillCheckContainers.Clear();
            mCanCheckContaienrs = false;
            GameUpdater.Instance.CallLater(SortContainerForPriority);
        }
        void SortContainerForPriority(int time)
        {
            // Returns early while containers are still queued. mWillSortContainers keeps its
            // items, so a later pass handles them together with the newer ones.
            if (mNewContainers.Count > 0)
            {
                return;
            }
            // Sorts highest priority first using ComparerPriority. List.Sort is not stable, so
            // containers with equal priority may be started in either order.
            mWillSortContainers.Sort(ComparerPriority);
            IContainerIOC item = null;
            var len = mWillSortContainers.Count;
            for (int i = 0; i < len; ++i)
            {
                item = mWillSortContainers[i];
                // When two sorted containers share a name, only the first one (the higher
                // priority) is registered and started.
                if (item != null && !mContainerList.IsContainsKey(item.ContainerName))
                {
                    mContainerList[item.ContainerName] = item;
                    item.Start();
                }
            }
            // A separate loop so that every container has been started before any Finish runs. It
            // calls Finish on every non-null item in the sorted list.
            for (int i = 0; i < len; ++i)
            {
                item = mWillSortContainers[i];
                if (item != null)
                {
                    item.Finish();
                }
            }
            mWillSortContainers.Clear();
            // After this point OnContainersReady runs callbacks immediately, until Add resets the
            // flag.
            IsContainersFinished = true;
            if (OnContainerFinished != null)
            {
                // Callbacks fire once and are then cleared, so a later batch of containers does
                // not run them again.
                OnContainerFinished();
                OnContainerFinished = null;
            }

            // Registers the exit handler through NotificationContainer, which therefore must be
            // set before a sort pass completes.
            AddNotices(OnApplicationExited);
        }
        /// <summary>
        /// Runs when the application-exit notice is sent. It returns the manager to its state
        /// before any container was added.
        /// </summary>
        [RegisterNotification(GameLauncher.NOTICE_APPLICATION_EXIT, true, 4, false)]
        void OnApplicationExited(ref INotice param)
        {
            // Resetting the flag and the ready state means the next Add starts a fresh schedule
            // and OnContainersReady waits again.
            mCanCheckContaienrs = false;
            IsContainersFinished = false;
            // Each ContainerRef.Clear also returns its stored ContainerIDs to the pool.
            mContainerCacheByResolverID.Clear(true);
            mContainerCacheByResolvingID.Clear(true);
            mContainerCacheByAppointerID.Clear(true);
            mDefaultInterfaceTypeAlias.Clear(true);
            mContainerCachedTypesByAlias.Clear(true);
            mNewContainers.Clear();
            mWillCheckContainers.Clear();
            mWillSortContainers.Clear();
            mTempContainerCacheMap = null;
            OnContainerFinished = null;
            // Disposes every started container by walking the key list before the list itself is
            // cleared.
            for (int i = 0, len = mContainerList.Keys.Count; i < len; i++)
            {
                mContainerList[mContainerList.Keys[i]].Dispose();
            }
            mContainerList.Clear(true);
        }
        #region IOCManager的通知处理
        /// <summary>
        /// Picks the cache for the mode and returns the container registered for the key's
        /// resolveID and alias, or null when there is none. ContainerRef.Get returns the key to the
        /// pool, so callers must not reuse it afterwards.
        /// </summary>
        public IContainerIOC GetContainerByResolveKey(ContainerID key, int mode)
        {
            switch (mode)
            {
                case MODE_RESOLVER:
                    mTempContainerCacheMap = mContainerCacheByResolverID;
                    break;
                case MODE_RESOLVING:
                    mTempContainerCacheMap = mContainerCacheByResolvingID;
                    break;
                case MODE_APPOINTER:
                    mTempContainerCacheMap = mContainerCacheByAppointerID;
                    break;
            }
            return mTempContainerCacheMap.Get(key);
        }
        /// <summary>
        /// Removes the entry that matches the key's resolveID and alias from the cache chosen by
        /// mode. When nothing matched, it logs the resolveID. The passed key is returned to the
        /// pool in both cases.
        /// </summary>
        public void RemoveContainerInfoKey(ContainerID key, int mode)
        {
            switch (mode)
            {
                case MODE_RESOLVER:
                    mTempContainerCacheMap = mContainerCacheByResolverID;
                    break;
                case MODE_RESOLVING:
                    mTempContainerCacheMap = mContainerCacheByResolvingID;
                    break;
                case MODE_APPOINTER:
                    mTempContainerCacheMap = mContainerCacheByAppointerID;
                    break;
            }
            if (!mTempContainerCacheMap.Remove(key))
            {
                Tester.Instance.Log(TesterIOC.Instance, TesterIOC.LOG3, key.resolveID.ToString());
            }
        }
        /// <summary>
        /// Stores the container under the key in the cache chosen by mode. The key object itself
        /// becomes the stored entry, so the caller must not return it to the pool. When the id and
        /// alias are already present, it logs the id and the container name and keeps the existing
        /// entry.
        /// </summary>
        public void AddContainerInfoKey(ContainerID key, IContainerIOC container, int mode)
        {
            switch (mode)
            {
                case MODE_RESOLVER:
                    mTempContainerCacheMap = mContainerCacheByResolverID;
                    break;
                case MODE_RESOLVING:
                    mTempContainerCacheMap = mContainerCacheByResolvingID;
                    break;
                case MODE_APPOINTER:
                    mTempContainerCacheMap = mContainerCacheByAppointerID;
                    break;
            }
            if (!mTempContainerCacheMap.Add(key, container))
            {
                Tester.Instance.Log(TesterIOC.Instance, TesterIOC.LOG4, key.resolveID.ToString(), container.ContainerName);
            }
        }
        /// <summary>
        /// Orders by descending init priority. For example, priorities 5 and 2 give -1, so 5 sorts
        /// before 2; equal priorities give 0.
        /// </summary>
        int ComparerPriority(IContainerIOC x, IContainerIOC y)
        {
            // --- 优先级越高，越前面
            if (x.ContainerInitPrioriity > y.ContainerInitPrioriity)
            {
                return -1;
            }
            else if (x.ContainerInitPrioriity < y.ContainerInitPrioriity)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Started containers keyed by name, as filled during the sort pass.
        /// </summary>
        public KeyValueList<String, IContainerIOC> Containers
        {
            get
            {
                return mContainerList;
            }
        }
        /// <summary>
        /// Exposes the resolver cache that Resolve and the other resolver-mode calls read.
        /// </summary>
        public ContainerRef ResolveKeys
        {
            get
            {
                return mContainerCacheByResolverID;
            }
        }
        /// <summary>
        /// The notice helpers below dereference this without a null check, so it must be assigned
        /// before notices are added or sent.
        /// </summary>
        public INotificationIOC NotificationContainer { get; set; }
        /// <summary>
        /// Returns the id interfaceTypeMap gives this interface type. That id is the resolveID of
        /// every resolver-mode ContainerID.
        /// </summary>
        public static int GetResolveKey(ref Type interfaceType)
        {
            return Instance.interfaceTypeMap.GetID(ref interfaceType);
        }
        public static int GetResolveTypeKey(ref Type type)
        {
            return Instance.typeMap.GetID(ref type);
        }
        /// <summary>
        /// Returns the same id as GetResolveKey.
        /// </summary>
        public static int GetResolveDelgateKey(ref Type interfaceType)
        {
            return GetResolveKey(ref interfaceType);
        }
        /// <summary>
        /// Returns the id appointerNamesMap gives this appoint name.
        /// </summary>
        public static int GetAppointName(ref string key)
        {
            return Instance.appointerNamesMap.GetID(ref key);
        }

        /// <summary>
        /// Runs the alias through GetCachedInterfaceType, which may register it, and may fill an
        /// empty alias with the interface's FullName. When the type mapped to the alias is not an
        /// interface, it returns int.MaxValue (the value ContainerID.Revert uses for an unset id)
        /// instead of the name's id.
        /// </summary>
        static int GetAppointNameForInvoke<InterfaceT>(ref string key, ref string alias)
        {
            string aliasCopy = string.Empty;
            var appointInterfaceType = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            if (!appointInterfaceType.IsInterface)
            {
                return int.MaxValue;
            }
            return GetAppointName(ref key);
        }
        /// <summary>
        /// Binds an alias to an interface type and returns the alias id. Only the first type bound
        /// to an alias is kept and logged; a later call with the same alias returns the id and
        /// changes nothing.
        /// </summary>
        public static int CachedInterfaceTypeByAlias(ref string alias, ref Type interfaceType)
        {
            var aliasID = Instance.aliasMap.GetID(ref alias);
            if (!Instance.mContainerCachedTypesByAlias.IsContainsKey(aliasID))
            {
                Instance.mContainerCachedTypesByAlias[aliasID] = interfaceType;
                Tester.Instance.Log(TesterIOC.Instance, TesterIOC.LOG0, interfaceType.FullName);
            }
            return aliasID;
        }
        /// <summary>
        /// When the alias is empty, uses the interface's FullName and writes it into both
        /// aliasValue and aliasCopy. Then, only if this interface has no default alias yet, records
        /// the alias and maps its id to the interface. It always returns typeof(InterfaceT).
        /// </summary>
        static Type AddDefaultInterfaceType<InterfaceT>(ref string aliasValue, ref string aliasCopy, ref KeyValueList<int, Type> map, ref AutoID<string> autoID)
        {
            var aliasID = int.MaxValue;
            var interfaceType = typeof(InterfaceT);

            if (aliasValue.IsNullOrEmpty())
            {
                if (!fullNameCaches.IsContainsKey(interfaceType))
                {
                    fullNameCaches[interfaceType] = interfaceType.FullName;
                }
                var fullName = fullNameCaches[interfaceType];
                aliasCopy = fullName;
                aliasValue = fullName;
            }

            var cachedAlias = Instance.mDefaultInterfaceTypeAlias;
            // Only the first alias seen for an interface becomes its default. Example: IFoo first
            // used with "Bar" maps the id of "Bar" to IFoo; a later first use of "Baz" with IFoo
            // records nothing.
            if (!cachedAlias.IsContainsKey(interfaceType))
            {
                cachedAlias[interfaceType] = aliasValue;
                aliasID = autoID.GetID(ref aliasValue);
                if (!map.IsContainsKey(aliasID))
                {
                    map[aliasID] = interfaceType;
                }
            }
            return interfaceType;
        }
        /// <summary>
        /// Finds the interface type behind an alias so that registration and lookup compute the
        /// same key. An empty alias becomes the interface's FullName in both alias and aliasCopy. A
        /// known alias returns the type bound to it, which can differ from InterfaceT. An unknown
        /// alias falls back to the default registration and returns InterfaceT.
        /// </summary>
        public static Type GetCachedInterfaceType<InterfaceT>(ref string alias, ref string aliasCopy)
        {
            Type result = null;
            // -- 这里主要是如果第一次没输入别名，注册和获取这两个地方需保证一样的别名内容，避免调用到多次注册和未注册情况
            int aliasID = int.MaxValue;
            aliasCopy = alias;
            string aliasTemp = alias;
            var aliasMap = Instance.aliasMap;
            var containerCache = Instance.mContainerCachedTypesByAlias;
            if (aliasTemp.IsNullOrEmpty())
            {
                result = AddDefaultInterfaceType<InterfaceT>(ref aliasTemp, ref aliasCopy, ref containerCache, ref aliasMap);
                // Writes the FullName back through the ref parameter, so callers pass the
                // filled-in alias on to containers.
                alias = aliasTemp;
            }
            else
            {
                aliasID = aliasMap.GetID(ref aliasTemp);
                if (containerCache.IsContainsKey(aliasID))
                {
                    // A type bound earlier through CachedInterfaceTypeByAlias or a default
                    // registration wins over InterfaceT for this alias.
                    result = containerCache[aliasID];
                }
                else
                {
                    result = AddDefaultInterfaceType<InterfaceT>(ref aliasTemp, ref aliasCopy, ref containerCache, ref aliasMap);
                }
            }
            return result;
        }
        /// <summary>
        /// 获取同名别名的容器
        /// </summary>
        /// <typeparam name="ContainerT"></typeparam>
        /// <returns></returns>
        public static ContainerT GetContainer<ContainerT>() where ContainerT : IContainerIOC
        {
            // Looks up by the container type's FullName, which assumes the container registered
            // itself under that name.
            string key = typeof(ContainerT).FullName;
            return (ContainerT)Instance.Containers[key];
        }
        /// <summary>
        /// Looks the key up in the resolver cache. The key is returned to the pool during the
        /// lookup.
        /// </summary>
        public static ContainerT GetContainerByKey<ContainerT>(ContainerID resolveKey) where ContainerT : IContainerIOC
        {
            return (ContainerT)(Instance.GetContainerByResolveKey(resolveKey, IOCManager.MODE_RESOLVER));
        }
        /// <summary>
        /// Looks the key up in the appointer cache. The key is returned to the pool during the
        /// lookup.
        /// </summary>
        public static ContainerT GetContainerByAppointerKey<ContainerT>(ContainerID appointKey) where ContainerT : IContainerIOC
        {
            return (ContainerT)(Instance.GetContainerByResolveKey(appointKey, IOCManager.MODE_APPOINTER));
        }
        /// <summary>
        /// 添加一个容器
        /// 该容器的容器不能文件名重名
        /// </summary>
        /// <param name="container"></param>
        public static void Add(IContainerIOC container)
        {
            // -:防止在添加新的容器的时候，外面调用了获取容器的方法，可以等容器绑定完设置为true
            Instance.IsContainersFinished = false;
            // The flag is reset before queuing, so callbacks passed to OnContainersReady wait for
            // the next completed sort pass.
            Instance.AddContainer(container);
        }
        /// <summary>
        /// 添加接收通知渠道
        /// </summary>
        /// <param name="receiver"></param>
        public static void AddNotices(NoticeDelegate onNotifcations)
        {
            // A null delegate is ignored, and the notification container is not touched.
            if (onNotifcations == null)
            {
                return;
            }
            Instance.NotificationContainer.AddNotices(onNotifcations);
        }
        /// <summary>
        /// 删除接收通知渠道
        /// </summary>
        /// <param name="receiver"></param>
        public static void RemoveNotices(int noticeName, NoticeDelegate onNotifcations)
        {
            // A null delegate is ignored.
            if (onNotifcations == null)
            {
                return;
            }
            Instance.NotificationContainer.RemoveNotice(noticeName, onNotifcations);
        }
        /// <summary>
        /// 发送通知
        /// </summary>
        /// <param name="broadcaster"></param>
        public static void SendNotice(INotice notice)
        {
            ((IContainerIOC)Instance.NotificationContainer).Appoint<INotice>("OnSendNotice", notice);
        }
        /// <summary>
        /// 发送通知
        /// </summary>
        /// <param name="broadcaster"></param>
        public static void SendNotice(int noticeName)
        {
            // Gets a notice from the resolver registered for INotice under the alias "Notice".
            // Nothing is sent when none is available.
            INotice notice = IOCManager.Resolve<INotice>("Notice");
            if (notice != null)
            {
                notice.SetNoticeName(noticeName);
                ((IContainerIOC)Instance.NotificationContainer).Appoint<INotice>("OnSendNotice", notice);
            }
        }
        /// <summary>
        /// 发送通知
        /// </summary>
        /// <param name="broadcaster"></param>
        public static void SendNotice<T>(int noticeName, string alias = "", INoticeSender noticeSender = null, string resolverName = "") where T : INotice
        {
            // Resolves a notice of type T, fills in its name and sender, sends it, then passes it
            // to Store, which either pools or reclaims it right after the send.
            T notice = IOCManager.Resolve<T>(alias, resolverName);
            if (notice != null)
            {
                notice.SetNoticeName(noticeName);
                notice.NoticeSender = noticeSender;
                SendNotice(notice);
                //-:某个对象，某个形态下可能产生各种系列的玩意，这种类型池可以减缓new Class();
                IOCManager.Store<T>(alias, notice as IPoolItem);
            }
        }
        /// <summary>
        /// 发送通知
        /// </summary>
        /// <param name="broadcaster"></param>
        public static void SendNotice<ValueT>(int noticeName, ValueT value, string alias = "", INoticeSender noticeSender = null, string resolverName = "")
        {
            // Uses a value holder as the notice, so the resolved implementation must also
            // implement INotice or the casts below throw.
            var notice = IOCManager.Resolve<IValueHolder<ValueT>>(alias, resolverName);
            if (notice != null)
            {
                notice.SetValue(value);
                ((INotice)notice).SetNoticeName(noticeName);
                ((INotice)notice).NoticeSender = noticeSender;
                SendNotice((INotice)notice);
            }
            //-:某个对象，某个形态下可能产生各种系列的玩意，这种类型池可以减缓new Class();
            IOCManager.Store<IValueHolder<ValueT>>(alias, notice);
        }
        ///<summary>确保所有容器已经添加并绑定了一次
        ///</summary>
        ///<param name=""></param>
        ///<return></return>
        public static void OnContainersReady(Action OnContainersReady)
        {
            // Runs the callback immediately if the last sort pass finished and no Add has happened
            // since. Otherwise the callback is queued and runs once at the end of the next pass.
            if (Instance.IsContainersFinished)
            {
                OnContainersReady();
            }
            else
            {
                AddContainersReady(OnContainersReady);
            }
        }
        /// <summary>
        /// Turns the interface type and the resolved alias into a resolver-cache key. When no
        /// container is registered, it returns default. Otherwise it delegates to that container,
        /// passing the filled-in alias; for example, Resolve&lt;IFoo&gt;() forwards the alias
        /// IFoo's FullName.
        /// </summary>
        public static InterfaceT Resolve<InterfaceT>(string alias = "", string resolverName = "")
        {
            string aliasCopy = string.Empty;
            var interfaceType = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resolveKey = GetResolveKey(ref interfaceType);
            // Takes a pooled key. The cache lookup returns it to the pool.
            ContainerID containerID = Pooling<ContainerID>.From();
            containerID.Reinit(resolveKey, aliasCopy);
            IContainerIOC container = Instance.GetContainerByResolveKey(containerID, MODE_RESOLVER);
            if (container == null)
            {
                return default(InterfaceT);
            }
            return container.Resolve<InterfaceT>(interfaceType, resolveKey, alias, resolverName);
        }


        #region 注册和解除
        ///<summary>
        ///注册一个接口构建器
        ///接收用IOC.GetDelegateIDe名称作为绑定的效率最高
        /// </summary>
        /// <param name=""></param>
        public static void AddResolve<InterfaceT>(System.Object binder, ContainerIOCDelegate<InterfaceT> appoint, string resolverName = "", string alias = "", bool onlyOnce = false)
        {
            // Builds the same interface-id and alias key that Resolve uses, so a builder is
            // registered on the container that Resolve will later look up.
            string aliasCopy = string.Empty;
            var interfaceType = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resovleKey = GetResolveKey(ref interfaceType);
            ContainerID containerID = Pooling<ContainerID>.From();
            containerID.Reinit(resovleKey, aliasCopy);
            // With no container for this interface and alias, the builder is logged and not added.
            var container = GetContainerByKey<IContainerIOC>(containerID);
            if (container == null)
            {
                Tester.Instance.Log(TesterIOC.Instance, 1, appoint.Method.Name);
                return;
            }
            container.AddResolve(binder, appoint, resolverName, alias, onlyOnce);
        }



        ///<summary>
        ///注册一个接口构建器
        ///接收用IOC.GetDelegaeID名称作为绑定的效率最高
        /// </summary>
        /// <param name=""></param>
        public static void RemoveResolve<InterfaceT>(int index = -1, string alias = "", string resolverName = "")
        {
            // Locates the container the same way Resolve does. Nothing happens when no container
            // matches.
            string aliasCopy = string.Empty;
            var interfaceType = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resolveKey = GetResolveKey(ref interfaceType);
            ContainerID containerID = Pooling<ContainerID>.From();
            containerID.Reinit(resolveKey, aliasCopy);
            IContainerIOC container = GetContainerByKey<IContainerIOC>(containerID);
            if (container == null)
            {
                return;
            }
            container.RemoveResolve<InterfaceT>(index, alias, resolverName);
        }

        ///<summary>
        ///注册一个UTILITY动作执行函数
        /// </summary>
        /// <param name=""></param>
        public static bool SetAppoint<InterfaceT>(System.Object binder, ContainerIOCDelegate<InterfaceT> appointerDeglete, string alias = "", string appointNameOverride = "", bool onlyOnce = false)
        {
            // Locates the container by interface id and alias. If none matches, it logs the
            // delegate's method name and returns false. Otherwise it returns the container's own
            // SetAppoint result.
            string aliasCopy = string.Empty;
            var interfaceType = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resolveKey = GetResolveKey(ref interfaceType);
            GetAppointerDelegateName(ref appointerDeglete, ref appointNameOverride);
            ContainerID containerID = Pooling<ContainerID>.From();
            containerID.Reinit(resolveKey, aliasCopy);
            IContainerIOC container = GetContainerByKey<IContainerIOC>(containerID);
            if (container == null)
            {
                Tester.Instance.Log(TesterIOC.Instance, 1, appointerDeglete.Method.Name);
                return false;
            }
            else
            {
                return container.SetAppoint<InterfaceT>(binder, appointerDeglete, alias, appointNameOverride);
            }
        }

        /// <summary>
        /// A non-empty override wins. Otherwise the delegate's method name is returned; for
        /// example, a delegate to OnHit with no override gives "OnHit".
        /// </summary>
        public static string GetAppointerDelegateName<InterfaceT>(ref ContainerIOCDelegate<InterfaceT> appointerDeglete, ref string appointNameOverride)
        {
            if (!appointNameOverride.IsNullOrEmpty())
            {
                return appointNameOverride;
            }
            return appointerDeglete.Method.Name;
        }

        ///<summary>
        ///对已经添加和绑定的容器中的Delegate类型进行调用
        /// </summary>
        /// <param name=""></param>
        public static InterfaceT Appoint<InterfaceT>(string key, InterfaceT target = default(InterfaceT), string alias = "")
        {
            // The key's appoint-name id, paired with the key string, selects the appointer cache
            // entry. That entry is separate from the interface-based resolver entries.
            var aliasID = GetAppointNameForInvoke<InterfaceT>(ref key, ref alias);
            ContainerID containerID = Pooling<ContainerID>.From();
            containerID.Reinit(aliasID, key);

            IContainerIOC container = Instance.GetContainerByResolveKey(containerID, MODE_APPOINTER);
            if (container == null)
            {
                // Logs the id that missed and returns default rather than throwing.
                Tester.Instance.Log(TesterIOC.Instance, TesterIOC.LOG2, aliasID.ToString());
                return default(InterfaceT);
            }

            return container.Appoint<InterfaceT>(key, target);
        }

        ///<summary>
        ///对已经添加回绑定的容器中的Delegate类型进行调用
        /// </summary>
        /// <param name=""></param>
        public static ValueType Emit<ValueType>(string key, ValueType target = default(ValueType), string alias = "", string appointAlias = "")
        {
            // Resolves a value holder under alias, puts the target in it, runs the appoint named
            // key (looked up under appointAlias), then reads the value back. This lets handlers
            // change it: a handler that adds 1 to 5 makes Emit return 6. The holder then goes to
            // Store.
            var valueHolder = IOCManager.Resolve<IValueHolder<ValueType>>(alias);//每次从池子里读取一次，只创建一次新的池子
            var hasValue = valueHolder != null;
            if (valueHolder != null)
            {
                valueHolder.SetValue(target);
                Appoint<IValueHolder<ValueType>>(key, valueHolder, appointAlias);
            }
            // Returns default when no holder could be resolved.
            ValueType result = hasValue ? valueHolder.GetValue() : default(ValueType);
            IOCManager.Store<IValueHolder<ValueType>>(alias, valueHolder);
            return result;
        }


        ///<summary>
        ///对已经添加回绑定的容器中的Delegate类型进行调用
        /// </summary>
        /// <param name=""></param>
        public static ResultT Emit<ValueType, ResultT>(string key, ValueType target = default(ValueType), string alias = "", string appointAlias = "")
        {
            // Works like the single-type Emit, except the handler fills the holder's Result, and
            // that Result is what is returned.
            var valueHolder = IOCManager.Resolve<IValueHolder<ValueType, ResultT>>(alias);//每次从池子里读取一次，只创建一次新的池子
            var hasValue = valueHolder != null;
            if (valueHolder != null)
            {
                valueHolder.SetValue(target);
                // The holder returned by Appoint replaces the local one. If no container is found,
                // Appoint returns null and the local one is kept.
                valueHolder = Appoint<IValueHolder<ValueType, ResultT>>(key, valueHolder, appointAlias) ?? valueHolder;
            }
            // Returns default when no holder could be resolved.
            ResultT result = hasValue ? valueHolder.Result : default(ResultT);
            IOCManager.Store<IValueHolder<ValueType, ResultT>>(alias, valueHolder);
            return result;
        }

        ///<summary>
        ///缓存一个ValueHolder或者类型池等
        /// </summary>
        /// <param name=""></param>
        public static bool Store<InterfaceT>(string alias, IPoolItem poolItem)
        {
            // Finds the container for the interface and alias, then asks it for the resolvable
            // registered under the resolved alias.
            string aliasCopy = string.Empty;
            var interfaceType = GetCachedInterfaceType<InterfaceT>(ref alias, ref aliasCopy);
            var resolveKey = GetResolveKey(ref interfaceType);
            ContainerID containerID = Pooling<ContainerID>.From();
            containerID.Reinit(resolveKey, aliasCopy);
            IContainerIOC container = GetContainerByKey<IContainerIOC>(containerID);
            // Returns false without touching the item when no container matches.
            if (container == null)
            {
                return false;
            }
            IResolvable resolvable = container.GetResolvable(ref aliasCopy);
            bool hasCached = resolvable != null && resolvable.PoolingCommon != null;
            // Returns true when the resolvable has a pool and the item went into it. Otherwise the
            // item is reclaimed as IDispose and the method returns false.
            if (hasCached)
            {
                resolvable.PoolingCommon.ToPooling(ref poolItem);
                return hasCached;
            }
            Utils.Reclaim(poolItem as IDispose);
            return hasCached;
        }

        ///<summary>
        ///对已经添加和绑定的容器中的Delegate类型进行调用，且调用完成后会删除该调用绑定
        /// </summary>
        /// <param name=""></param>
        public static InterfaceT AppointAndRemove<InterfaceT>(string key, InterfaceT target = default(InterfaceT), string alias = "", Type overrideInterfaceT = null)
        {
            // Locates the appointer entry the same way Appoint does, but asks the container to
            // drop the binding after invoking it.
            var aliasID = GetAppointNameForInvoke<InterfaceT>(ref key, ref alias);
            ContainerID containerID = Pooling<ContainerID>.From();
            containerID.Reinit(aliasID, key);
            IContainerIOC container = Instance.GetContainerByResolveKey(containerID, MODE_APPOINTER);
            if (container == null)
            {
                Tester.Instance.Log(TesterIOC.Instance, TesterIOC.LOG2, aliasID.ToString());
                return default(InterfaceT);
            }
            return container.AppointAndRemove<InterfaceT>(key, target);
        }
        #endregion
        #region 容器初始化
        static void AddContainersReady(Action action)
        {
            // Stored callbacks run once at the end of the next completed sort pass and are then
            // cleared.
            Instance.OnContainerFinished += action;
        }
        /// <summary>
        /// Unsubscribes a ready callback before it fires. It does nothing when no callbacks are
        /// queued.
        /// </summary>
        public static void RemoveContainersReady(Action action)
        {
            if (Instance.OnContainerFinished != null)
            {
                Instance.OnContainerFinished -= action;
            }
        }
        /// <summary>
        /// 是否完成了IContainer接口绑定
        /// 用此来判断是否已经准备好可以绑定了
        /// 当返回true的时候外部就可以Resolve了
        /// </summary>
        public bool IsContainersFinished { get; set; }
        #endregion
        #endregion
    }

    /// <summary>
    /// Lookup key made of an integer id and an alias. Instances are taken from Pooling and filled
    /// with Reinit. Caches compare the alias by string value, so a temporary key finds the stored
    /// one that carries the same values.
    /// </summary>
    public class ContainerID : IPoolItem
    {
        /// <summary> 这个IOC关系绑定中，访问的是哪个容器
        /// 这个对象每个模块都会映射每个模块的容器id
        /// </summary>
        public int resolveID;
        public string alias;
        /// <summary>
        /// Prepares a pooled key for reuse. Both fields must be set before the key is used for a
        /// lookup.
        /// </summary>
        public void Reinit(int resolveIDValue, string aliasValue)
        {
            this.alias = aliasValue;
            this.resolveID = resolveIDValue;
        }
        /// <summary>
        /// Called when the key returns to the pool. It leaves an empty alias and int.MaxValue as
        /// the unset id.
        /// </summary>
        public void Revert()
        {
            this.alias = string.Empty;
            this.resolveID = int.MaxValue;
        }
    }
    /// <summary>
    /// Two-level cache: each resolveID holds a list of stored keys, one per alias, and a second map
    /// takes each stored key object to its container. Lookups match by id and alias string rather
    /// than by key identity.
    /// </summary>
    public class ContainerRef
    {
        private KeyValueList<ContainerID, IContainerIOC> mCacher;
        private KeyValueList<int, List<ContainerID>> mIDs;
        public ContainerRef()
        {
            mIDs = new KeyValueList<int, List<ContainerID>>();
            mCacher = new KeyValueList<ContainerID, IContainerIOC>();
        }
        /// <summary>
        /// Collects every stored key, empties the lists, clears both maps, then returns the
        /// collected keys to the pool.
        /// </summary>
        public void Clear(bool isTrimExcess)
        {
            mCacher.Clear(isTrimExcess);
            List<ContainerID> ids;
            List<ContainerID> list = new List<ContainerID>();
            List<int> keys = mIDs.Keys;
            int len = keys.Count;
            for (int i = 0; i < len; i++)
            {
                ids = mIDs[keys[i]];
                for (int j = 0, idctn = ids.Count; j < idctn; ++j)
                {
                    list.Add(ids[j]);
                }
                ids.Clear();
            }
            len = list.Count;
            for (int i = 0; i < len; ++i)
            {
                Pooling<ContainerID>.To(list[i]);
            }
            mIDs.Clear(isTrimExcess);
        }
        /// <summary>
        /// Stores the passed key object itself. Fails when the id already has an entry with the
        /// same alias, or when this exact key object is already stored. Example: adding (7,"A")
        /// with c1 and then (7,"A") with c2 returns false and keeps c1.
        /// </summary>
        public bool Add(ContainerID id, IContainerIOC container)
        {
            bool added = false;
            // -:减少装箱(string类型见怪不怪，别说有GC了，string create new 更耗内存)
            string alias = id.alias;
            List<ContainerID> aliases;
            // The bucket for a new id is created before the duplicate check, so it exists even
            // when the add fails.
            if (!mIDs.IsContainsKey(id.resolveID))
            {
                aliases = new List<ContainerID>();
                mIDs[id.resolveID] = aliases;
            }
            else
            {
                aliases = mIDs[id.resolveID];
            }
            if (aliases.Find((key) => key.alias == alias) == null && !mCacher.IsContainsKey(id))
            {
                aliases.Add(id);
                mCacher[id] = container;
                added = true;
            }

            return added;
        }
        /// <summary>
        /// Removes the stored key with the same id and alias from both maps, returns it to the
        /// pool, and deletes the id's bucket once it is empty. The passed key is always returned to
        /// the pool as well.
        /// </summary>
        public bool Remove(ContainerID id)
        {
            bool removed = false;
            int resolveKey = id.resolveID;
            if (mIDs.IsContainsKey(resolveKey))
            {
                string aliasTemp = id.alias;
                List<ContainerID> ids = mIDs[resolveKey];
                ContainerID item = null;
                for (int i = 0, len = ids.Count; i < len; i++)
                {
                    item = ids[i];
                    if (item.alias == aliasTemp)
                    {
                        removed = true;
                        // The loop breaks straight after this removal, so changing the list during
                        // the loop never skips an item.
                        ids.Remove(item);
                        // -:由于这里的主ID是在容器绑定的时候，直接与一个容器反射出来的id，没有经过pool，只要经过pool，都会被回收
                        mCacher.Remove(item);
                        Pooling<ContainerID>.To(item);
                        break;
                    }
                }
                if (ids.Count == 0)
                {
                    mIDs.Remove(resolveKey);
                }
            }
            #region 池中ID主动删除2
            Pooling<ContainerID>.To(id);
            #endregion
            return removed;
        }
        /// <summary>
        /// Scans the id's bucket for a matching alias and returns its container, or null when there
        /// is none. The passed key is always returned to the pool afterwards.
        /// </summary>
        public IContainerIOC Get(ContainerID id)
        {
            IContainerIOC container = null;
            string alias = id.alias;
            int key = id.resolveID;
            if (mIDs.IsContainsKey(key))
            {
                List<ContainerID> aliases = mIDs[key];
                ContainerID item = null;
                for (int i = 0, len = aliases.Count; i < len; i++)
                {
                    item = aliases[i];
                    if (item.alias == alias)
                    {
                        container = mCacher[item];
                        break;
                    }
                }
            }
            // 池中ID主动删除3
            Pooling<ContainerID>.To(id);
            return container;
        }
    }
    /// <summary>
    /// Pairs a RegisterNotification attribute with its callback and with the list that holds this
    /// holder. Purge runs on both Dispose and pool return: it removes the holder from that list and
    /// clears every reference.
    /// </summary>
    public class NoticeAttributeHolder : IPoolItem, IDispose
    {
        /// <summary>
        /// 注解
        /// </summary>
        public RegisterNotification attribute;
        /// <summary>
        /// 回调函数
        /// </summary>
        public NoticeDelegate noticeDelegate;
        /// <summary>
        /// 将被删除的源
        /// </summary>
        public List<NoticeAttributeHolder> willDeleteFrom;
        /// <summary>
        /// Reads through the attribute, so it must not be called after Purge has cleared it.
        /// </summary>
        public bool OnlyOnce { get { return attribute.OnlyOnce; } }
        /// <summary>
        /// Leaves the owning list first and then clears the fields, so the holder never stays in a
        /// list after its references are gone.
        /// </summary>
        void Purge()
        {
            if (willDeleteFrom != null)
            {
                willDeleteFrom.Remove(this);
            }
            attribute = null;
            noticeDelegate = null;
            willDeleteFrom = null;
        }
        #region IDispose接口
        public void Dispose()
        {
            Purge();
        }
        #endregion
        #region IPoolItem接口
        public void Revert()
        {
            Purge();
        }
        #endregion
    }
}
