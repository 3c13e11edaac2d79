namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// A pooled box for one value, handed to an appointed handler that may read or change it.
    /// </summary>
    public interface IValueHolder<T> : IPoolItem
    {
        T GetValue();
        void SetValue(T value);
    }

    /// <summary>
    /// A pooled box for a value and the result a handler gives for it.
    /// </summary>
    public interface IValueHolder<T, R> : IPoolItem
    {
        T GetValue();
        void SetValue(T value);
        R Result { get; set; }
    }
}
