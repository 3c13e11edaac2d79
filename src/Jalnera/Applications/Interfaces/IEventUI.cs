/*
 * Contract for UI that exposes its DecoratedUIEvents object.
 */
using UnityEngine;
using Jalnera.Framework;

namespace Jalnera.Applications.Interfaces
{
    public interface IEventUI
    {
        DecoratedUIEvents UIEvents { get; }
    }
}
