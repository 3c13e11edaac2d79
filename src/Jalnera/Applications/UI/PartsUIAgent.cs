/*
 * Holds the requested state of one UI view as plain properties; the agent does nothing itself, and
 * the UI system reads the flags once Vaild is set. SetUIName keeps UIName and SearchName equal,
 * and Dispose drops the callbacks and event argument.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// The UI agent of one view: what should become of the view (open, closed, shown, released). The
    /// UI system applies the flags when the agent is marked valid.
    /// </summary>
    public class PartsUIAgent : MonoBehaviour, IUIAgent
    {
        #region IEntitasComponent
        public GameObject Entitas { get; private set; }
        public string EntitasComponentName => "UIAgent";
        public string SearchName { get; set; }

        public void SetEntitas(GameObject target)
        {
            Entitas = target;
        }

        /// <summary>
        /// Clears only the callbacks and the event argument; the flags and names stay as they were.
        /// </summary>
        public void Dispose()
        {
            OnUIOpenCallback = null;
            OnUIReleaseCallback = null;
            UIEventArg = null;
        }
        #endregion

        #region IUIAgent
        public void SetUIName(string uiName)
        {
            UIName = uiName;
            // SearchName follows UIName here, though it can still be set on its own afterwards.
            SearchName = uiName;
        }

        public bool Vaild { get; set; }
        public GameObject CustomUI { get; set; }
        public string UIName { get; private set; }
        public string ABName { get; set; }
        public List<string> ABUnloads { get; set; }
        public Action<INotice> OnUIOpenCallback { get; set; }
        public Action OnUIReleaseCallback { get; set; }
        public bool IsOpen { get; set; }
        public bool IsClose { get; set; }
        public bool IsCustomUI { get; set; }
        public bool IsFirstCreate { get; set; }
        public object UISender { get; set; }
        public UIKind UIKind { get; set; }
        public IUIEventArg UIEventArg { get; set; }
        public bool WillRelease { get; set; }
        /// <summary>
        /// Defaults to visible; every other flag starts false.
        /// </summary>
        public bool IsViewVisible { get; set; } = true;
        #endregion
    }
}
