using System.Collections.Generic;

namespace Jalnera.AppointerIOC.IOC
{
    /// <summary>
    /// Gives each distinct key a number, counting from 0 in the order the keys are first seen.
    /// </summary>
    public class AutoID<T>
    {
        private Dictionary<T, int> mIDs = new Dictionary<T, int>();

        public int GetID(ref T key)
        {
            int id;
            if (!mIDs.TryGetValue(key, out id))
            {
                id = mIDs.Count;
                mIDs[key] = id;
            }
            return id;
        }
    }
}
