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

        public int AsInt
        {
            get { return System.Convert.ToInt32(Value); }
        }
    }
}
