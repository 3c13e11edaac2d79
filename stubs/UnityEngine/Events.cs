// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent, a list of listeners
// called in the order they were added (Invoke works on a copy, so a listener may add or remove others).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> mListeners = new List<Delegate>();
        protected void Add(Delegate d) { if (d != null) mListeners.Add(d); }
        protected void Remove(Delegate d) { mListeners.Remove(d); }
        public void RemoveAllListeners() { mListeners.Clear(); }
        protected Delegate[] Listeners() { return mListeners.ToArray(); }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { foreach (UnityAction l in Listeners()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> l in Listeners()) l(arg0); }
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { foreach (UnityAction<T0, T1, T2> l in Listeners()) l(arg0, arg1, arg2); }
    }
}
