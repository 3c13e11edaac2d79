/*
 * Describes the agent behind one UI. It covers the UI's name, asset bundle and bundles to unload,
 * an optional custom GameObject, and open and release callbacks. It also covers open, close,
 * visibility and release flags, the sender, the kind and the event argument.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    public interface IUIAgent : IEntitasComponent, IVaildabel
    {
        void SetUIName(string UIName);

        GameObject CustomUI { get; set; }
        string UIName { get; }
        string ABName { get; set; }
        List<string> ABUnloads { get; set; }
        /// <summary>
        /// This declaration adds a setter and hides the get-only SearchName from IEntitasComponent.
        /// One public property with both get and set on the implementing class satisfies both
        /// declarations.
        /// </summary>
        string SearchName { get; set; }
        Action<INotice> OnUIOpenCallback { get; set; }
        Action OnUIReleaseCallback { get; set; }

        bool IsOpen { get; set; }
        bool IsClose { get; set; }
        bool IsCustomUI { get; set; }
        bool IsFirstCreate { get; set; }
        object UISender { get; set; }
        UIKind UIKind { get; set; }
        IUIEventArg UIEventArg { get; set; }
        bool WillRelease { get; set; }
        bool IsViewVisible { get; set; }
    }
}
