/*
 * Registers the inversion-of-control container's log messages with the shared Tester when
 * constructed, so container code can print them by id through
 * Tester.Instance.Log(TesterIOC.Instance, id, ...).
 */
using UnityEngine;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 控制反转容器 log
    /// </summary>
    public class TesterIOC : Singletons<TesterIOC>, ITester
    {
        public const int LOG0 = 0;
        public const int LOG2 = 2;
        public const int LOG3 = 3;
        public const int LOG4 = 4;
        public const int LOG5 = 5;
        public const int LOG6 = 6;
        public const int LOG7 = 7;
        public const int LOG8 = 8;
        public const int LOG9 = 9;
        public const int LOG10 = 10;
        public const int LOG11 = 11;
        public const int LOG12 = 12;
        public const int LOG13 = 13;
        public const int LOG14 = 14;

        public TesterIOC()
        {
            Tester _instance = Tester.Instance;
            // queue to Tester
            _instance.AddTester(this);
            // register
            _instance.AddLogger(this, LOG0, "log: Interface type cached by its alias: {0}");
            // The "error" and "warning" prefixes make Tester use Debug.LogError and
            // Debug.LogWarning. LOG0's "log" prefix gives plain Debug.Log.
            _instance.AddLogger(this, 1, "error: No container serves the interface to appoint {0}");
            _instance.AddLogger(this, LOG2, "error: Nothing is appointed under the name id {0}");
            _instance.AddLogger(this, LOG3, "warning: Container key to remove is not found, id {0}");
            _instance.AddLogger(this, LOG4, "error: Container key is taken already, id {0}, container {1}");
            // Ids need not be contiguous, because Tester keys each tester's messages in a
            // dictionary by id.
            _instance.AddLogger(this, LOG14, "error: This need a interface type. but the type is {0}");
        }

        #region ITester
        /// <summary>
        /// When empty, Tester.AddTester fills this with "TesterIOC" at registration.
        /// </summary>
        public string Name { get; set; }
        #endregion
    }
}
