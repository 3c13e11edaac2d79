namespace Jalnera.Commons
{
    /// <summary>
    /// One value read from a config table.
    /// </summary>
    public class ValueObject
    {
        public ValueObject(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
