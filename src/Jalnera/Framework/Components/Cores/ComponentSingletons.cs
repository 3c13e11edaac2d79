using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Framework.Components.Cores
{
    /// <summary>
    /// One component per id, each on its own object, made on first use.
    /// </summary>
    public static class ComponentSingletons
    {
        private static Dictionary<int, Component> mComponents = new Dictionary<int, Component>();

        public static T Get<T>(int id) where T : Component
        {
            Component component;
            if (!mComponents.TryGetValue(id, out component) || component == null)
            {
                component = new GameObject(typeof(T).Name).AddComponent<T>();
                mComponents[id] = component;
            }
            return component as T;
        }
    }
}
