using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera
{
    /// <summary>
    /// The app's entities: components (IEntitasComponent) found by their component name or search
    /// name, and the systems (IEntitasSystem) that run over them every frame while active. A system
    /// reads IsChanged as "the components changed since my last run".
    /// </summary>
    public static class FinessECS
    {
        private static List<IEntitasComponent> mComponents = new List<IEntitasComponent>();
        private static List<IEntitasSystem> mSystems = new List<IEntitasSystem>();
        private static bool mIsRunning;

        /// <summary>
        /// Runs the system every frame from now on.
        /// </summary>
        public static void Active(IEntitasSystem system)
        {
            if (!mSystems.Contains(system))
                mSystems.Add(system);
            system.IsActive = true;
            system.IsChanged = true;
            if (!mIsRunning)
            {
                mIsRunning = true;
                GameUpdater.Instance.Add(Execute);
            }
        }

        /// <summary>
        /// Adds the component to the entity of that name (an object made for it when it has none) and
        /// tells the systems named that the components changed.
        /// </summary>
        public static void UpdateEntitas(string entitasName, string[] systems, IEntitasComponent component)
        {
            if (!mComponents.Contains(component))
                mComponents.Add(component);
            if (component.Entitas == null)
                component.SetEntitas(component.gameObject != null ? component.gameObject : new GameObject(entitasName));
            foreach (var system in mSystems)
                if (System.Array.IndexOf(systems, system.EntitasSystemName) >= 0)
                    system.IsChanged = true;
        }

        public static List<IEntitasComponent> GetComponents(string componentName)
        {
            return mComponents.FindAll(item => item.EntitasComponentName == componentName);
        }

        public static T SearchComponent<T>(string searchName) where T : class
        {
            return mComponents.Find(item => item.SearchName == searchName && item is T) as T;
        }

        /// <summary>
        /// The UI agent of the view; with systems named, one is made for it when there is none.
        /// </summary>
        public static T GetUIAgent<T>(string uiName, params string[] systems) where T : Component, IUIAgent
        {
            T agent = SearchComponent<T>(uiName);
            if (agent == null && systems.Length > 0)
            {
                agent = new GameObject(uiName + "Agent").AddComponent<T>();
                agent.SetUIName(uiName);
                UpdateEntitas(uiName, systems, agent);
            }
            return agent;
        }

        private static void Execute(int time)
        {
            foreach (var item in mSystems.ToArray())
            {
                if (!item.IsActive)
                    continue;
                IEntitasSystem system = item;
                system.OnExecute(ref system, time);
                system.IsChanged = false;
            }
        }
    }
}
