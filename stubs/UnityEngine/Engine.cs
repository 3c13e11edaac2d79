// The host's side of the Unity stand-in: the player loop. Engine.Frame() runs one frame in Unity's
// order with a fixed time step (Time.deltaTime = 1/30 s, never the wall clock): Start for behaviours
// not started yet, Update, coroutines, LateUpdate, FixedUpdate, then what was destroyed during the
// frame goes (OnDisable, OnDestroy). Awake and OnEnable are sent when an object is created or becomes
// active. A host (stubs/Player, the tests) creates its first object and calls Frame() / RunFrames(n).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Static lists of objects, behaviours, coroutines and pending destroys hold the whole scene's
    /// state and outlive every frame. GameObject and Component code reports creation, enabling,
    /// activation and destruction through the internal hooks here. Those hooks send the lifecycle
    /// messages through Send, which finds the method by reflection and caches it per type and name,
    /// even when none is found. Send logs a message's exception rather than passing it on. Frame
    /// and the coroutine passes walk copies of these lists, so a behaviour added during a frame
    /// gets its Start and Update only on the next frame. A coroutine runs to its first yield when
    /// started, then steps once its wait is ready. It ends when its owner is destroyed or its
    /// object becomes inactive.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;
        static readonly List<GameObject> sObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly List<Object> sToDestroy = new List<Object>();
        static readonly List<Action> sFrameHooks = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Work in flight (web requests); the host waits for 0 before it reads the screen.</summary>
        public static int PendingOperations { get; internal set; }

        /// <summary>Runs once at the start of every frame (input, finished downloads, tweens).</summary>
        public static void AddFrameHook(Action hook) { sFrameHooks.Add(hook); }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        public static void Frame()
        {
            Time.Advance(FrameTime);
            foreach (var hook in sFrameHooks.ToArray()) Safe(hook);
            var behaviours = sBehaviours.ToArray();
            foreach (var b in behaviours)
                if (!b.mStarted && b.isActiveAndEnabled && !b.mDestroyed)
                {
                    b.mStarted = true;
                    if (Send(b, "Start") is IEnumerator routine) StartCoroutine(b, routine);
                }
            SendAll(behaviours, "Update");
            RunCoroutines();
            SendAll(behaviours, "LateUpdate");
            // Unity runs FixedUpdate before Update, on its own fixed step, so it can run zero or
            // several times in one frame. Here it runs exactly once per frame, after LateUpdate.
            SendAll(behaviours, "FixedUpdate");
            DestroyPending();
        }

        /// <summary>The player quits: every live behaviour gets OnApplicationQuit.</summary>
        public static void Quit()
        {
            foreach (var b in sBehaviours.ToArray())
                if (!b.mDestroyed) Send(b, "OnApplicationQuit");
        }

        static void SendAll(MonoBehaviour[] behaviours, string message)
        {
            foreach (var b in behaviours)
                if (b.mStarted && !b.mDestroyed && b.isActiveAndEnabled) Send(b, message);
        }

        /// <summary>Calls a message method (any access level) if the behaviour's class has one: one
        /// taking the argument, or taking nothing when there is none.</summary>
        internal static object Send(MonoBehaviour b, string message, object arg = null)
        {
            var key = (b.GetType(), arg == null ? message : message + "(arg)");
            if (!sMessages.TryGetValue(key, out var m))
            {
                var types = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
                for (var t = b.GetType(); m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                sMessages[key] = m;
            }
            if (m == null) return null;
            object ret = null;
            Safe(() => ret = m.Invoke(b, arg == null ? null : new[] { arg }));
            return ret;
        }

        /// <summary>Sends the message to the live behaviours on the object.</summary>
        internal static void SendToObject(GameObject go, string message, object arg)
        {
            foreach (var c in go.mComponents.ToArray())
                if (c is MonoBehaviour b && !b.mDestroyed && b.isActiveAndEnabled) Send(b, message, arg);
        }

        static void Safe(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        #region objects
        internal static void Register(GameObject go) { sObjects.Add(go); }

        /// <summary>The live objects of the scene, in creation order.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var go in sObjects.ToArray())
                if (!go.mDestroyed && !go.mIsAsset) yield return go;
        }

        /// <summary>Objects without a parent, in creation order.</summary>
        public static IEnumerable<GameObject> Roots()
        {
            foreach (var go in SceneObjects())
                if (go.transform.parent == null) yield return go;
        }

        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour b) || c.mGameObject.mIsAsset) return;
            sBehaviours.Add(b);
            if (c.mGameObject.activeInHierarchy) Activate(b);
        }

        /// <summary>Awake once, then OnEnable if enabled, for a behaviour whose object is active.</summary>
        static void Activate(MonoBehaviour b)
        {
            if (!b.mAwoken) { b.mAwoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.mEnabledCalled && !b.mDestroyed && b.gameObject.activeInHierarchy)
            {
                b.mEnabledCalled = true;
                Send(b, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour b)
        {
            if (!b.mEnabledCalled) return;
            b.mEnabledCalled = false;
            Send(b, "OnDisable");
        }

        internal static void EnabledChanged(Behaviour c, bool enabled)
        {
            if (!(c is MonoBehaviour b)) return;
            if (enabled) Activate(b); else Deactivate(b);
        }

        internal static void HierarchyActiveChanged(Transform root, bool active)
        {
            var list = new List<MonoBehaviour>();
            CollectBehaviours(root, list, true);
            foreach (var b in list)
            {
                if (active) Activate(b);
                else { Deactivate(b); StopCoroutine(b, null); }
            }
        }

        /// <summary>The behaviours of t and below; with onlyActiveSelf, not below an inactive child.</summary>
        static void CollectBehaviours(Transform t, List<MonoBehaviour> list, bool onlyActiveSelf)
        {
            foreach (var c in t.gameObject.mComponents)
                if (c is MonoBehaviour b && !b.mDestroyed) list.Add(b);
            foreach (var child in t.mChildren.ToArray())
                if (!onlyActiveSelf || child.gameObject.activeSelf) CollectBehaviours(child, list, onlyActiveSelf);
        }

        /// <summary>Sends Awake/OnEnable to a newly made hierarchy (Instantiate).</summary>
        internal static void Created(GameObject root)
        {
            var list = new List<MonoBehaviour>();
            CollectBehaviours(root.transform, list, false);
            foreach (var b in list) sBehaviours.Add(b);
            if (root.activeInHierarchy) HierarchyActiveChanged(root.transform, true);
        }

        internal static void DestroyLater(Object obj)
        {
            if (!ReferenceEquals(obj, null)) sToDestroy.Add(obj);
        }

        static void DestroyPending()
        {
            var due = sToDestroy.ToArray();
            sToDestroy.Clear();
            foreach (var obj in due) DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.mDestroyed) return;
            if (obj is GameObject go)
            {
                var list = new List<MonoBehaviour>();
                CollectBehaviours(go.transform, list, false);
                foreach (var b in list) DestroyBehaviour(b);
                go.transform.SetParentQuietly(null);
                MarkDestroyed(go.transform);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                if (c is MonoBehaviour b) DestroyBehaviour(b);
                c.mDestroyed = true;
                c.mGameObject?.mComponents.Remove(c);
            }
            else obj.mDestroyed = true;
        }

        static void DestroyBehaviour(MonoBehaviour b)
        {
            Deactivate(b);
            StopCoroutine(b, null);
            if (b.mAwoken) Send(b, "OnDestroy");
            b.mDestroyed = true;
            sBehaviours.Remove(b);
        }

        static void MarkDestroyed(Transform t)
        {
            foreach (var c in t.gameObject.mComponents) c.mDestroyed = true;
            t.gameObject.mDestroyed = true;
            sObjects.Remove(t.gameObject);
            foreach (var child in t.mChildren) MarkDestroyed(child);
        }

        static void SetParentQuietly(this Transform t, Transform parent)
        {
            if (t.mParent != null) t.mParent.mChildren.Remove(t);
            t.mParent = parent;
        }
        #endregion

        #region coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            sCoroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            foreach (var c in sCoroutines.ToArray())
                if (c.mOwner == owner && (co == null || c == co))
                    Finish(c);
        }

        static void Finish(Coroutine co)
        {
            co.mDone = true;
            sCoroutines.Remove(co);
        }

        static void Step(Coroutine co)
        {
            bool more = false;
            Safe(() => more = co.mRoutine.MoveNext());
            if (!more || co.mDone) { Finish(co); return; }
            var current = co.mRoutine.Current;
            co.mFrame = Time.frameCount;
            co.mWait = current;
            if (current is WaitForSeconds w) co.mResumeTime = Time.time + w.mSeconds;
            else if (current is IEnumerator nested) co.mWait = StartCoroutine(co.mOwner, nested);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.mWait)
            {
                case WaitForSeconds _: return Time.time >= co.mResumeTime - 1e-5f;
                case Coroutine nested: return nested.mDone;
                case AsyncOperation op: return op.isDone;
                default: return Time.frameCount > co.mFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (var co in sCoroutines.ToArray())
            {
                if (co.mDone) continue;
                if (co.mOwner.mDestroyed || !co.mOwner.gameObject.activeInHierarchy) { Finish(co); continue; }
                if (Ready(co)) Step(co);
            }
        }
        #endregion
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour mOwner;
        internal readonly IEnumerator mRoutine;
        internal object mWait;
        internal int mFrame;
        internal float mResumeTime;
        internal bool mDone;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { mOwner = owner; mRoutine = routine; }
    }

    /// <summary>A job that finishes on a later frame; a coroutine that yields it waits for isDone.</summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    /// <summary>A wait that the routine yields; it holds the routine while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
}
