using System;
using System.Globalization;

namespace Jalnera.Commons
{
    /// <summary>
    /// A value set in the inspector, as text.
    /// </summary>
    [Serializable]
    public class SerializableParam
    {
        public string value = string.Empty;

        /// <summary>
        /// The value as a number (invariant culture); 0 when it is not one.
        /// </summary>
        public float FloatValue
        {
            get
            {
                float number;
                return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : 0f;
            }
        }
    }
}
