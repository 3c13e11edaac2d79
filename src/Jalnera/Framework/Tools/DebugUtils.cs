using System;
using UnityEngine;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// Log helpers that say where a message comes from.
    /// </summary>
    public static class DebugUtils
    {
        public static void LogLocation(Type location, string message)
        {
            Debug.LogWarning("[" + location.Name + "] " + message);
        }
    }
}
