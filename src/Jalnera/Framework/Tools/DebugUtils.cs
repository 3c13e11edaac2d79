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

        /// <summary>
        /// Logs the message in the colour (orange unless given).
        /// </summary>
        public static void LogInColor(string message, string color = "FFA500")
        {
            Debug.Log(message.SetTextColor(color));
        }
    }
}
