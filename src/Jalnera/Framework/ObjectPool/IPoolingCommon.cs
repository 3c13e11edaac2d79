using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.ObjectPool
{
    /// <summary>
    /// A pool reached without its item type: Pooling&lt;T&gt;.Instance.
    /// </summary>
    public interface IPoolingCommon
    {
        object FromPooling();
        void ToPooling(ref IPoolItem item);
    }
}
