using System;
using UnityEngine.Events;

namespace Jalnera.Timeline
{
    /// <summary>
    /// Raised when a Bool variable changes: its name, the new value, the old value.
    /// </summary>
    [Serializable]
    public class BoolValueChangeEvent : UnityEvent<string, bool, bool>
    {
    }
}
