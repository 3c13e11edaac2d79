namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// A receiver of a data proxy's notices, registered on the proxy.
    /// </summary>
    public interface IObserver
    {
        void Notify(INotice body = null);
    }
}
