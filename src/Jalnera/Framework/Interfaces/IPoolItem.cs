namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// An object kept by Pooling: Revert puts it back to its unused state when it returns to the pool.
    /// </summary>
    public interface IPoolItem
    {
        void Revert();
    }
}
