namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// A part of the app's data, kept by DataManager under its id (ProxyName). Its observers get the
    /// notices sent through Notify.
    /// </summary>
    public interface IProxy
    {
        int ProxyName { get; }
        void Register(IObserver observer);
        void UnRegister(IObserver observer);
        void Notify(INotice notice);
    }
}
