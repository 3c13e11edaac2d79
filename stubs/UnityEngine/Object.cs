// Stand-in for Unity's scene objects: UnityEngine.Object, GameObject, Component, Behaviour and
// MonoBehaviour, and for ScriptableObject (an asset made in code). Nothing is drawn; the objects keep
// the state the game reads back, and the life-cycle messages (Awake, OnEnable, Start, Update, ...) are
// sent by Engine (see Engine.cs) in Unity's order. AddComponent first adds the components the type's
// [RequireComponent] names, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int sNextID;
        readonly int mInstanceID = ++sNextID;
        internal string mName = string.Empty;
        internal bool mDestroyed;

        public string name
        {
            get { return this is Component c && !ReferenceEquals(c.mGameObject, null) ? c.mGameObject.mName : mName; }
            set { if (this is Component c && !ReferenceEquals(c.mGameObject, null)) c.mGameObject.mName = value ?? string.Empty; else mName = value ?? string.Empty; }
        }

        public int GetInstanceID() { return mInstanceID; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return mInstanceID; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal Transform mTransform;
        internal bool mActiveSelf = true;
        /// <summary>A loaded asset (prefab): not in the scene, receives no messages.</summary>
        internal bool mIsAsset;

        public GameObject(string name) : this(name, false, typeof(Transform)) { }
        public GameObject(string name, params Type[] components) : this(name, false, components) { }

        internal GameObject(string name, bool isAsset, params Type[] components)
        {
            mName = name ?? string.Empty;
            mIsAsset = isAsset;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            mTransform = rect ? new RectTransform() : new Transform();
            Attach(mTransform);
            Engine.Register(this);
            foreach (var t in components)
                if (!typeof(Transform).IsAssignableFrom(t))
                    AddComponent(t);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (mIsAsset || mDestroyed) return false;
                for (var t = mTransform; t != null; t = t.mParent)
                    if (!t.mGameObject.mActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool before = activeInHierarchy;
            mActiveSelf = value;
            bool after = activeInHierarchy;
            if (before != after) Engine.HierarchyActiveChanged(mTransform, after);
        }

        internal void Attach(Component c)
        {
            c.mGameObject = this;
            mComponents.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
            {
                if (componentType == typeof(RectTransform) && !(mTransform is RectTransform))
                    mTransform.ReplaceWith(new RectTransform());
                return mTransform;
            }
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            var c = (Component)Activator.CreateInstance(componentType, true);
            View.FillEmpties(c);
            Attach(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            foreach (var c in mComponents)
                if (!c.mDestroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return Collect<T>(false, true, false).ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = Collect<T>(true, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return Collect<T>(true, includeInactive, false).ToArray(); }
        public T GetComponentInParent<T>()
        {
            for (var t = mTransform; t != null; t = t.mParent)
            {
                if (!t.mGameObject.activeInHierarchy && t.mGameObject != this) continue;
                var c = t.mGameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        List<T> Collect<T>(bool children, bool includeInactive, bool first)
        {
            var ret = new List<T>();
            CollectInto(this, ret, children, includeInactive, first);
            return ret;
        }
        static void CollectInto<T>(GameObject go, List<T> ret, bool children, bool includeInactive, bool first)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (var c in go.mComponents)
                if (!c.mDestroyed && c is T t) { ret.Add(t); if (first) return; }
            if (!children) return;
            foreach (var child in go.mTransform.mChildren.ToArray())
            {
                CollectInto(child.mGameObject, ret, true, includeInactive, first);
                if (first && ret.Count > 0) return;
            }
        }

    }

    public class Component : Object
    {
        internal GameObject mGameObject;
        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject != null ? mGameObject.mTransform : null; } }
        public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return mGameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (mGameObject != null && mGameObject.activeInHierarchy) Engine.EnabledChanged(this, value);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && mGameObject != null && mGameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken, mStarted, mEnabledCalled;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, routine); }
    }

    /// <summary>An asset made in code (Unity's editor saves it to a file); it receives no messages.</summary>
    public class ScriptableObject : Object
    {
        /// <summary>A new instance whose null serialized fields hold what Unity gives them (see View.FillEmpties).</summary>
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            // Neither Awake nor OnEnable is sent to the new instance, unlike Unity, which calls
            // both on a ScriptableObject when CreateInstance makes it.
            var instance = (T)Activator.CreateInstance(typeof(T), true);
            View.FillEmpties(instance);
            return instance;
        }
    }
}
