using System;
using UnityEngine.Events;

namespace Jalnera.Timeline
{
    /// <summary>
    /// Raised when a Int variable changes: its name, the new value, the old value.
    /// </summary>
    [Serializable]
    public class IntValueChangeEvent : UnityEvent<string, int, int>
    {
    }
}
