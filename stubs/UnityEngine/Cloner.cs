// Stand-in for Unity's Object.Instantiate: clones a GameObject hierarchy (or the hierarchy of a
// component) as Unity does: every component gets a fresh instance whose serialized fields (public or
// [SerializeField]) are copied, references into the cloned hierarchy point at the clone's objects,
// and other references (assets) are shared. Other objects (assets) are copied field by field.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original is GameObject g ? g : (original as Component)?.gameObject;
            if (source == null)
            {
                // With all set, every field that is not readonly or [NonSerialized] is copied,
                // private unserialized ones too, and with no map an array or list is shared with
                // the original; Unity's Instantiate of such an object copies only serialized
                // fields and gives the copy its own arrays and lists.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), typeof(Object), null, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var root = Build(source, map);
            foreach (var pair in map)
                if (pair.Key is Component c)
                    CopyFields(c, pair.Value, c.GetType(), typeof(Component), map, false);
            root.mName = source.mName + "(Clone)";
            if (parent != null) root.transform.SetParent(parent, worldPositionStays);
            Engine.Created(root);
            return map[original];
        }

        static GameObject Build(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.mName, false, source.transform is RectTransform ? typeof(RectTransform) : typeof(Transform));
            go.mActiveSelf = source.mActiveSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var c in source.mComponents)
            {
                if (c is Transform || c.mDestroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.mChildren)
                Build(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map, bool all)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(View.Fields))
                {
                    if (f.IsInitOnly || f.GetCustomAttribute<NonSerializedAttribute>() != null) continue;
                    if (!all && !View.IsSerialized(f)) continue;
                    if (TryCopy(f.GetValue(from), f.FieldType, map, 0, out var value)) f.SetValue(to, value);
                }
        }

        /// <summary>The value as Unity would serialize it; false for what Unity does not serialize.</summary>
        static bool TryCopy(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = value;
            if (value == null) return !typeof(Delegate).IsAssignableFrom(type);
            if (map == null) return true;
            if (value is Object o) { if (map.TryGetValue(o, out var mapped)) result = mapped; return true; }
            var vt = value.GetType();
            // A struct is kept whole, so an object reference inside it still points into the
            // original hierarchy; Unity's Instantiate redirects references in serialized structs
            // to the clone's objects.
            if (vt.IsPrimitive || vt.IsEnum || vt.IsValueType || value is string) return true;
            if (depth > 7) return false;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(vt.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), vt.GetElementType(), map, depth + 1, out var e)) copy.SetValue(e, i);
                result = copy;
                return true;
            }
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(vt);
                foreach (var item in (IList)value)
                    list.Add(TryCopy(item, vt.GetGenericArguments()[0], map, depth + 1, out var e) ? e : null);
                result = list;
                return true;
            }
            if (vt.IsClass && vt.GetCustomAttribute<SerializableAttribute>() != null && vt.Assembly != typeof(object).Assembly && vt.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(vt);
                CopyFields(value, copy, vt, typeof(object), map, false);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
