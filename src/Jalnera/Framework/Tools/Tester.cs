using System;

namespace Jalnera.Framework.Tools
{
    public class Asserter
    {
        public bool canIgnore;
        public string target;
        public string content;
    }

    /// <summary>
    /// One registered message: a format string, an optional color and a callback.
    /// </summary>
    public class LogItem
    {
        public String format;
        public string logColor;
        public Action onLoged;
    }
}
