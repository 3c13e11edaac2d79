// Stand-in for Unity's AssetBundle and AssetBundleManifest. A bundle is one file, plain JSON:
//
//   { "assets": { "<asset name>": <asset>, ... } }
//
// where an asset is one of
//   { "type": "TextAsset", "text": "..." }                  the project's data (config tables)
//   { "type": "AssetBundleManifest", "bundles": { "<bundle>": ["<dependency>", ...], ... } }
//   { "type": "Sprite" } | { "type": "Texture2D", "width": 4, "height": 4 } | { "type": "AudioClip" }
//                                                           blank placeholders named after the asset
//   { "type": "GameObject", <view> }                        a prefab
//
// and a view (a prefab's object, all with RectTransforms) is
//   { "name": "Page", "active": true,
//     "components": [ "Full.Type.Name", { "type": "Full.Type.Name", "fields": { "m_Field": <value> } } ],
//     "children": [ <view>, ... ] }
// A field value is a number, string (an enum by name), bool, array, { "link": "Child/Path" }: the
// object at that path under the view's root (the component of the field's type there, or the object
// itself for a GameObject field), { "asset": "name" }: a blank asset of the field's type (a sprite,
// an audio clip) carrying that name, or an object of fields for a [Serializable] class. Every serialized field (public or [SerializeField]) of a Unity-object
// type that is still null is then filled with a blank of its declared type named after the field: a
// child object holding that component (filled the same way), a child GameObject, or a blank asset.
// Other null serialized fields get what Unity gives them: "", an empty array or list, a new
// [Serializable] object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        JsonElement mAssets;
        readonly Dictionary<string, Object> mLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The bundle in the bytes, or null (and an error) when they are not a bundle file.</summary>
        internal static AssetBundle Read(byte[] bytes, string name)
        {
            try
            {
                var root = JsonDocument.Parse(bytes).RootElement;
                return new AssetBundle { name = name, mAssets = root.GetProperty("assets") };
            }
            catch (Exception)
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + name + "'.");
                return null;
            }
        }

        public string[] GetAllAssetNames() { return mAssets.EnumerateObject().Select(p => p.Name).ToArray(); }

        public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }
        public Object LoadAsset(string name, Type type)
        {
            if (!mLoaded.TryGetValue(name, out var asset))
            {
                foreach (var p in mAssets.EnumerateObject())
                    if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) { asset = Build(p.Name, p.Value); break; }
                if (asset == null) return null;
                mLoaded[name] = asset;
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var asset in mLoaded.Values) Engine.DestroyNow(asset);
            mLoaded.Clear();
            mDestroyed = true;
        }

        static Object Build(string name, JsonElement e)
        {
            string type = e.GetProperty("type").GetString();
            Object asset;
            switch (type)
            {
                case "TextAsset": asset = new TextAsset(e.GetProperty("text").GetString()); break;
                case "AssetBundleManifest": asset = new AssetBundleManifest(e.GetProperty("bundles")); break;
                case "Texture2D": asset = new Texture2D(e.GetProperty("width").GetInt32(), e.GetProperty("height").GetInt32()); break;
                case "GameObject": return View.Build(e);
                default: asset = (Object)Activator.CreateInstance(FindType("UnityEngine." + type), true); break;
            }
            asset.name = name;
            return asset;
        }

        internal static Type FindType(string fullName)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = assembly.GetType(fullName);
                if (t != null) return t;
            }
            throw new ArgumentException("No type " + fullName);
        }
    }

    public class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> mBundles = new Dictionary<string, string[]>();

        internal AssetBundleManifest(JsonElement bundles)
        {
            foreach (var p in bundles.EnumerateObject())
                mBundles[p.Name] = p.Value.EnumerateArray().Select(d => d.GetString()).ToArray();
        }

        /// <summary>Every bundle the bundle needs, directly or through another, each once.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var result = new List<string>();
            var todo = new Queue<string>(new[] { assetBundleName });
            while (todo.Count > 0)
                if (mBundles.TryGetValue(todo.Dequeue(), out var deps))
                    foreach (var d in deps)
                        if (d != assetBundleName && !result.Contains(d)) { result.Add(d); todo.Enqueue(d); }
            return result.ToArray();
        }
    }

    /// <summary>Builds a prefab from its view description (see the top of this file).</summary>
    static class View
    {
        internal const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int BlankDepth = 3;

        /// <summary>Whether Unity's serializer keeps the field: public or [SerializeField].</summary>
        internal static bool IsSerialized(FieldInfo f) { return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null; }

        internal static GameObject Build(JsonElement view)
        {
            var links = new List<(Component, JsonElement)>();
            var root = Create(view, null, links);
            foreach (var (component, fields) in links)
                foreach (var p in fields.EnumerateObject())
                {
                    var f = FindField(component.GetType(), p.Name);
                    f.SetValue(component, Convert(p.Value, f.FieldType, root.transform));
                }
            FillBlanks(root.transform, 0);
            return root;
        }

        static GameObject Create(JsonElement view, Transform parent, List<(Component, JsonElement)> links)
        {
            var go = new GameObject(view.TryGetProperty("name", out var n) ? n.GetString() : "GameObject", true, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            if (view.TryGetProperty("active", out var a)) go.mActiveSelf = a.GetBoolean();
            if (view.TryGetProperty("components", out var components))
                foreach (var c in components.EnumerateArray())
                {
                    var type = AssetBundle.FindType(c.ValueKind == JsonValueKind.String ? c.GetString() : c.GetProperty("type").GetString());
                    var component = go.GetComponent(type) ?? go.AddComponent(type);
                    if (c.ValueKind == JsonValueKind.Object && c.TryGetProperty("fields", out var fields)) links.Add((component, fields));
                }
            if (view.TryGetProperty("children", out var children))
                foreach (var child in children.EnumerateArray()) Create(child, go.transform, links);
            return go;
        }

        static FieldInfo FindField(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Fields);
                if (f != null) return f;
            }
            throw new ArgumentException("No field " + name + " in " + type.FullName);
        }

        static object Convert(JsonElement value, Type type, Transform root)
        {
            if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("link", out var link))
            {
                var target = root.Find(link.GetString()) ?? throw new ArgumentException("No object at " + link.GetString());
                if (type == typeof(GameObject)) return target.gameObject;
                var component = value.TryGetProperty("component", out var c) ? target.gameObject.GetComponent(AssetBundle.FindType(c.GetString())) : target.gameObject.GetComponent(type);
                return component ?? throw new ArgumentException("No " + type.Name + " at " + link.GetString());
            }
            if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("asset", out var asset))
                return Blank(type, asset.GetString(), null, 0);
            if (value.ValueKind == JsonValueKind.Object)
            {
                var obj = Activator.CreateInstance(type);
                foreach (var p in value.EnumerateObject())
                {
                    var f = FindField(type, p.Name);
                    f.SetValue(obj, Convert(p.Value, f.FieldType, root));
                }
                return obj;
            }
            if (value.ValueKind == JsonValueKind.Array)
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = value.EnumerateArray().Select(v => Convert(v, element, root)).ToList();
                if (type.IsArray)
                {
                    var array = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (type.IsEnum) return Enum.Parse(type, value.GetString());
            if (type == typeof(string)) return value.GetString();
            if (type == typeof(bool)) return value.GetBoolean();
            return System.Convert.ChangeType(value.GetDouble(), type);
        }

        static void FillBlanks(Transform t, int depth)
        {
            var children = t.mChildren.ToArray();
            foreach (var component in t.gameObject.mComponents.ToArray()) FillBlanks(component, depth);
            foreach (var child in children) FillBlanks(child, depth);
        }

        static void FillBlanks(Component component, int depth)
        {
            if (component.GetType().Assembly == typeof(Object).Assembly || depth >= BlankDepth) return;
            for (var type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
                foreach (var f in type.GetFields(Fields))
                {
                    var declared = f.FieldType;
                    if (!IsSerialized(f) || f.IsInitOnly || f.GetValue(component) != null)
                        continue;
                    if (typeof(Object).IsAssignableFrom(declared))
                    {
                        if (!declared.IsAbstract) f.SetValue(component, Blank(declared, f.Name, component.transform, depth));
                    }
                    else f.SetValue(component, Empty(declared));
                }
        }

        /// <summary>Gives the component's (or scriptable object's) null serialized fields that hold no
        /// Unity object what Unity's serializer gives a new one (see Empty).</summary>
        internal static void FillEmpties(Object obj)
        {
            if (obj.GetType().Assembly == typeof(Object).Assembly) return;
            for (var type = obj.GetType(); type != typeof(MonoBehaviour) && type != typeof(ScriptableObject) && type != null; type = type.BaseType)
                foreach (var f in type.GetFields(Fields))
                    if (IsSerialized(f) && !f.IsInitOnly
                        && !typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(obj) == null)
                        f.SetValue(obj, Empty(f.FieldType));
        }

        /// <summary>What Unity gives a serialized field that holds no data: "", an empty array or list,
        /// a new serializable object; null for what Unity does not serialize.</summary>
        static object Empty(Type type)
        {
            if (type == typeof(string)) return string.Empty;
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            bool serializable = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)
                || type.GetCustomAttribute<SerializableAttribute>() != null && type.Assembly != typeof(object).Assembly;
            return serializable && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null;
        }

        static Object Blank(Type type, string name, Transform parent, int depth)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name, true, typeof(RectTransform));
                go.transform.SetParent(parent, false);
                if (type == typeof(GameObject)) return go;
                var component = go.GetComponent(type) ?? go.AddComponent(type);
                FillBlanks(go.transform, depth + 1);
                return component;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
    }
}
