using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Cores.Notices
{
    /// <summary>
    /// A notice that carries one value; it is also the value holder that Emit hands to a handler.
    /// </summary>
    public class CommonValueNotice<T> : Notice, IValueHolder<T>
    {
        public T Value;

        public T GetValue()
        {
            return Value;
        }

        public void SetValue(T value)
        {
            Value = value;
        }

        protected override void Purge()
        {
            base.Purge();
            Value = default(T);
        }
    }

    /// <summary>
    /// A notice that carries a value and the result a handler gives for it.
    /// </summary>
    public class CommonValueNotice<T, R> : CommonValueNotice<T>, IValueHolder<T, R>
    {
        public R Result { get; set; }

        protected override void Purge()
        {
            base.Purge();
            Result = default(R);
        }
    }
}
