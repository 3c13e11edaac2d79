/*
 * Keeps integer counters keyed by string: Change adds to a key, starting a missing key at
 * defaultValue, and by default removes the key once its total drops to removeLowFromValue or
 * below.
 */
using UnityEngine;
namespace Jalnera.Framework.Tools
{
    public class StringIntValueList : KeyValueList<string, int>
    {
        public int Change(string key, int value, int defaultValue = 0, bool checkRemovable = true, int removeLowFromValue = 0)
        {
            if (!IsContainsKey(key))
                this[key] = defaultValue;
            int result = this[key] += value;
            if (checkRemovable && result <= removeLowFromValue)
                Remove(key);
            return result;
        }
    }
}
