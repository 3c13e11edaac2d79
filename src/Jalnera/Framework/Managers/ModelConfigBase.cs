using System;
using System.Globalization;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// A config table: its rows (Source, an array of objects), each found by its "id" column.
    /// </summary>
    public class ModelConfigBase
    {
        public ModelConfigBase(JSONObject source)
        {
            Source = source;
        }

        public JSONObject Source { get; private set; }

        /// <summary>
        /// Sets value to the cell of the row and column; a missing row or cell leaves value as it is.
        /// </summary>
        public void GetValue<T>(ref T value, string rowKey, string column)
        {
            for (int i = 0; i < Source.Count; i++)
            {
                if (Source[i].GetStringValue("id") != rowKey)
                    continue;
                string cell = Source[i].GetStringValue(column);
                if (cell != null)
                    value = (T)Convert.ChangeType(cell, typeof(T), CultureInfo.InvariantCulture);
                return;
            }
        }
    }
}
