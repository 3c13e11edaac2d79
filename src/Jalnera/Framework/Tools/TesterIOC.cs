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
            _instance.AddLogger(this, LOG14, "error: This need a interface type. but the type is {0}");
        }

        #region ITester
        public string Name { get; set; }
        #endregion
    }
}
