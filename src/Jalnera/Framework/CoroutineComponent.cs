using System.Collections;
using UnityEngine;

namespace Jalnera.Framework
{
    /// <summary>
    /// Runs coroutines for objects that are not components themselves (the loaders).
    /// </summary>
    public class CoroutineComponent : MonoBehaviour
    {
        public Coroutine NormalCoroutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void Stop(Coroutine routine)
        {
            if (routine != null)
                StopCoroutine(routine);
        }
    }
}
