using System;

namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// A module's container in IOCManager. It is started and finished once when added, serves the
    /// interfaces it registered (Resolve) and calls the handlers it appointed by name (Appoint).
    /// </summary>
    public interface IContainerIOC
    {
        string ContainerName { get; }
        int ContainerInitPrioriity { get; set; }
        void Start();
        void Finish();
        void Dispose();
        InterfaceT Resolve<InterfaceT>(Type interfaceType, int resolveKey, string alias, string resolverName);
        void AddResolve<InterfaceT>(object binder, ContainerIOCDelegate<InterfaceT> appoint, string resolverName, string alias, bool onlyOnce);
        void RemoveResolve<InterfaceT>(int index, string alias, string resolverName);
        bool SetAppoint<InterfaceT>(object binder, ContainerIOCDelegate<InterfaceT> appointerDeglete, string alias = "", string appointNameOverride = "");
        InterfaceT Appoint<InterfaceT>(string key, InterfaceT target);
        InterfaceT AppointAndRemove<InterfaceT>(string key, InterfaceT target);
        IResolvable GetResolvable(ref string alias);
    }
}
