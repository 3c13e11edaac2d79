using System;
using UnityEngine.Events;

namespace Jalnera.Timeline
{
    /// <summary>
    /// Raised when a Float variable changes: its name, the new value, the old value.
    /// </summary>
    [Serializable]
    public class FloatValueChangeEvent : UnityEvent<string, float, float>
    {
    }
}
