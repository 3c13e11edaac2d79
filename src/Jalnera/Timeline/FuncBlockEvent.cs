using System;
using UnityEngine.Events;

namespace Jalnera.Timeline
{
    /// <summary>
    /// Raised when a function block exits.
    /// </summary>
    [Serializable]
    public class FuncBlockEvent : UnityEvent
    {
    }
}
