using UnityEngine;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// A UI service component reached through Instance: the one that woke last.
    /// </summary>
    public class UIService<T> : MonoBehaviour where T : UIService<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
