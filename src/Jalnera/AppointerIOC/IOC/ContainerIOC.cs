using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Jalnera.AppointerIOC.IOC
{
    /// <summary>
    /// Base of the modules' containers. Register makes an interface resolvable under an alias, and
    /// SetAppoint makes a handler callable by name; both record their keys in IOCManager (resolver and
    /// appointer), and Purge takes them out again.
    /// </summary>
    public class ContainerIOC : IContainerIOC
    {
        private KeyValueList<string, IResolvable> mResolvables = new KeyValueList<string, IResolvable>();
        private KeyValueList<string, List<ResolverItem>> mResolvers = new KeyValueList<string, List<ResolverItem>>();
        private KeyValueList<string, Delegate> mAppointers = new KeyValueList<string, Delegate>();
        private List<ContainerID> mResolveKeys = new List<ContainerID>();
        private List<ContainerID> mAppointKeys = new List<ContainerID>();

        #region IContainerIOC
        /// <summary>
        /// The type's full name, which IOCManager.GetContainer looks it up by.
        /// </summary>
        public virtual string ContainerName
        {
            get { return GetType().FullName; }
        }

        public int ContainerInitPrioriity { get; set; }

        public virtual void Start()
        {
        }

        public virtual void Finish()
        {
        }

        public virtual void Dispose()
        {
            Purge();
        }

        public InterfaceT Resolve<InterfaceT>(Type interfaceType, int resolveKey, string alias, string resolverName)
        {
            IResolvable resolvable = GetResolvable(ref alias);
            if (resolvable == null)
                return default(InterfaceT);
            InterfaceT result = (InterfaceT)resolvable.CreateResolved();
            // The builders added under the resolver name (AddResolve) fill the new instance.
            List<ResolverItem> resolvers = mResolvers[alias];
            if (resolvers != null)
            {
                foreach (var item in resolvers.ToArray())
                {
                    if (item.resolverName != resolverName || !(item.resolver is ContainerIOCDelegate<InterfaceT> resolver))
                        continue;
                    resolver(ref result);
                    if (item.onlyOnce)
                        resolvers.Remove(item);
                }
            }
            return result;
        }

        public void AddResolve<InterfaceT>(object binder, ContainerIOCDelegate<InterfaceT> appoint, string resolverName, string alias, bool onlyOnce)
        {
            if (!mResolvers.IsContainsKey(alias))
                mResolvers[alias] = new List<ResolverItem>();
            mResolvers[alias].Add(new ResolverItem { resolver = appoint, resolverName = resolverName, onlyOnce = onlyOnce });
        }

        /// <summary>
        /// Removes the builder at index under the alias, or with index -1 every builder of the resolver
        /// name.
        /// </summary>
        public void RemoveResolve<InterfaceT>(int index, string alias, string resolverName)
        {
            List<ResolverItem> resolvers = mResolvers[alias];
            if (resolvers == null)
                return;
            if (index >= 0 && index < resolvers.Count)
                resolvers.RemoveAt(index);
            else if (index < 0)
                resolvers.RemoveAll(item => item.resolverName == resolverName);
        }

        /// <summary>
        /// Makes the handler callable by its method's name (or the override); a second handler under
        /// the same name replaces the first.
        /// </summary>
        public bool SetAppoint<InterfaceT>(object binder, ContainerIOCDelegate<InterfaceT> appointerDeglete, string alias = "", string appointNameOverride = "")
        {
            string name = IOCManager.GetAppointerDelegateName(ref appointerDeglete, ref appointNameOverride);
            if (!mAppointers.IsContainsKey(name))
            {
                ContainerID key = new ContainerID();
                key.Reinit(IOCManager.GetAppointName(ref name), name);
                mAppointKeys.Add(key);
                IOCManager.Instance.AddContainerInfoKey(key, this, IOCManager.MODE_APPOINTER);
            }
            mAppointers[name] = appointerDeglete;
            return true;
        }

        /// <summary>
        /// Calls the handler of the key with the target and gives back the target, which the handler
        /// may have replaced. A handler written for another interface gets the target when it fits. A
        /// handler marked CommandSender has its param sent to that command afterwards.
        /// </summary>
        public InterfaceT Appoint<InterfaceT>(string key, InterfaceT target)
        {
            Delegate appointer = mAppointers[key];
            if (appointer == null)
            {
                UnityEngine.Debug.LogWarning("warning: Nothing appointed as " + key + " in " + ContainerName);
                return default(InterfaceT);
            }
            if (appointer is ContainerIOCDelegate<InterfaceT> typed)
            {
                typed(ref target);
            }
            else
            {
                object[] args = { target };
                appointer.DynamicInvoke(args);
                if (args[0] is InterfaceT result)
                    target = result;
            }
            CommandSender sender = appointer.Method.GetCustomAttribute<CommandSender>();
            if (sender != null && target is ICommandParam param)
                param.SendCommand(sender.ControllerName, sender.CommandName, sender.SubCommand);
            return target;
        }

        public InterfaceT AppointAndRemove<InterfaceT>(string key, InterfaceT target)
        {
            InterfaceT result = Appoint(key, target);
            RemoveAppoint(key);
            return result;
        }

        public IResolvable GetResolvable(ref string alias)
        {
            return mResolvables[alias];
        }
        #endregion

        /// <summary>
        /// Makes TIface resolvable under the alias (empty: the interface's full name); instances come
        /// from the pool when one is given, else they are made new.
        /// </summary>
        public void Register<TImpl, TIface>(string alias = "", IPoolingCommon pool = null) where TImpl : TIface, new()
        {
            string aliasCopy = string.Empty;
            Type interfaceType = IOCManager.GetCachedInterfaceType<TIface>(ref alias, ref aliasCopy);
            IOCManager.CachedInterfaceTypeByAlias(ref alias, ref interfaceType);
            if (!mResolvables.IsContainsKey(aliasCopy))
            {
                ContainerID key = new ContainerID();
                key.Reinit(IOCManager.GetResolveKey(ref interfaceType), aliasCopy);
                mResolveKeys.Add(key);
                IOCManager.Instance.AddContainerInfoKey(key, this, IOCManager.MODE_RESOLVER);
            }
            mResolvables[aliasCopy] = new Resolvable { PoolingCommon = pool, create = () => new TImpl() };
        }

        public InterfaceT Resolve<InterfaceT>(string alias = "")
        {
            return IOCManager.Resolve<InterfaceT>(alias);
        }

        private void RemoveAppoint(string name)
        {
            mAppointers.Remove(name);
            ContainerID key = mAppointKeys.Find(item => item.alias == name);
            if (key != null)
            {
                mAppointKeys.Remove(key);
                RemoveKey(key, IOCManager.MODE_APPOINTER);
            }
        }

        /// <summary>
        /// Takes the key out of IOCManager while it still leads to this container.
        /// </summary>
        private void RemoveKey(ContainerID key, int mode)
        {
            ContainerID lookup = Pooling<ContainerID>.From();
            lookup.Reinit(key.resolveID, key.alias);
            if (IOCManager.Instance.GetContainerByResolveKey(lookup, mode) != this)
                return;
            lookup = Pooling<ContainerID>.From();
            lookup.Reinit(key.resolveID, key.alias);
            IOCManager.Instance.RemoveContainerInfoKey(lookup, mode);
        }

        /// <summary>
        /// Takes every key of this container out of IOCManager and forgets what it registered.
        /// </summary>
        protected virtual void Purge()
        {
            foreach (var key in mResolveKeys)
                RemoveKey(key, IOCManager.MODE_RESOLVER);
            foreach (var key in mAppointKeys)
                RemoveKey(key, IOCManager.MODE_APPOINTER);
            mResolveKeys.Clear();
            mAppointKeys.Clear();
            mResolvables.Clear(false);
            mResolvers.Clear(false);
            mAppointers.Clear(false);
        }

        private class Resolvable : IResolvable
        {
            public Func<object> create;

            public IPoolingCommon PoolingCommon { get; set; }

            public object CreateResolved()
            {
                return PoolingCommon != null ? PoolingCommon.FromPooling() : create();
            }
        }

        private class ResolverItem
        {
            public Delegate resolver;
            public string resolverName;
            public bool onlyOnce;
        }
    }
}
