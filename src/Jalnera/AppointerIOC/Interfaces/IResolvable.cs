using Jalnera.Framework.ObjectPool;

namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// One registered implementation of an interface: it makes the instances Resolve hands out, from
    /// its pool when it has one.
    /// </summary>
    public interface IResolvable
    {
        IPoolingCommon PoolingCommon { get; }
        object CreateResolved();
    }
}
