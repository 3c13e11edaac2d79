/*
 * Holds one main-screen menu's names and its open or shown flags as plain settable properties, for
 * the menu system to read and change. The constructor fills in the bundle, the entrance widget and
 * the view, and uses the entrance widget's name as the search name. SetEntitas attaches the scene
 * object that gameObject then returns, and Dispose detaches it.
 */
using System;
using Jalnera.Game;
using UnityEngine;

namespace Jalnera.Applications.IOC
{
    /// <summary>
    /// A menu of the main screen: its entrance widget (EntranceUIName) and the view it opens
    /// (MainViewName, of the app state RelateStateName), both in the bundle ViewABName. The
    /// "MenusSystem" shows the entrance and opens the view.
    /// </summary>
    public class MenuEntrance : IMenuEntrance
    {
        public MenuEntrance(string viewABName, string entranceUIName, string mainViewName, string systemName)
        {
            ViewABName = viewABName;
            EntranceUIName = entranceUIName;
            MainViewName = mainViewName;
            SearchName = entranceUIName;
            // Every menu starts out tied to the parents-center state and with its entrance open,
            // and both can be changed afterwards through their setters.
            RelateStateName = (int)EnumApplicationState.ParentsCenterPage;
            IsOpenEntrance = true;
        }

        public int MenuID { get; set; }
        public int RelateStateName { get; set; }
        public int LastRelateStateName { get; set; }
        public string EntranceUIName { get; private set; }
        public string ViewABName { get; set; }
        public string MainViewName { get; set; }
        public bool IsOpenEntrance { get; set; }
        public bool IsOpenView { get; set; }
        public bool IsViewShowed { get; set; }
        public bool IsEntranceShowed { get; set; }
        public bool IsDirectOpen { get; set; }
        public Action<IMenuEntrance, bool> OnChangeFromRelateState { get; set; }

        public GameObject Entitas { get; private set; }
        public GameObject gameObject { get { return Entitas; } }
        public string EntitasComponentName { get { return "MenuEntrance"; } }
        public string SearchName { get; private set; }

        public void SetEntitas(GameObject target)
        {
            Entitas = target;
        }

        public int GetInstanceID()
        {
            // RuntimeHelpers.GetHashCode gives an identity-based hash that ignores any GetHashCode
            // override, so the value depends on this object alone and not on its property values.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public void Dispose()
        {
            // Only the scene object and the callback are dropped; the names and flags keep their
            // values.
            Entitas = null;
            OnChangeFromRelateState = null;
        }
    }
}
