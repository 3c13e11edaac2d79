using System;
using System.Collections.Generic;
using UnityEngine;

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

    /// <summary>
    /// The framework's log. Each ITester registers its messages under ids; Log prints the message of
    /// an id with its arguments, as an error or a warning when the text says so. An id without a
    /// message (-1) prints the arguments themselves.
    /// </summary>
    public class Tester : Singletons<Tester>
    {
        private List<ITester> mTesters = new List<ITester>();
        private Dictionary<ITester, Dictionary<int, LogItem>> mLoggers = new Dictionary<ITester, Dictionary<int, LogItem>>();

        public void AddTester(ITester tester)
        {
            if (mTesters.Contains(tester))
                return;
            mTesters.Add(tester);
            mLoggers[tester] = new Dictionary<int, LogItem>();
            if (string.IsNullOrEmpty(tester.Name))
                tester.Name = tester.GetType().Name;
        }

        public void AddLogger(ITester tester, int id, string format, string logColor = null, Action onLoged = null)
        {
            AddTester(tester);
            mLoggers[tester][id] = new LogItem { format = format, logColor = logColor, onLoged = onLoged };
        }

        public void Log(ITester tester, int id, params string[] args)
        {
            LogItem item = null;
            if (tester != null && mLoggers.TryGetValue(tester, out var items))
                items.TryGetValue(id, out item);
            string text = item != null ? string.Format(item.format, args) : string.Join(" ", args);
            bool isError = text.StartsWith("error"), isWarning = text.StartsWith("warning");
            if (item != null && !string.IsNullOrEmpty(item.logColor))
                text = text.SetTextColor(item.logColor.TrimStart('#'));
            if (isError)
                Debug.LogError(text);
            else if (isWarning)
                Debug.LogWarning(text);
            else
                Debug.Log(text);
            item?.onLoged?.Invoke();
        }

        public void Log(ITester tester, int id, bool condition, params string[] args)
        {
            if (condition)
                Log(tester, id, args);
        }

        /// <summary>
        /// The message of the id from the latest tester that has it.
        /// </summary>
        public void Log(int id, params string[] args)
        {
            ITester tester = null;
            for (int i = mTesters.Count - 1; i >= 0 && tester == null; i--)
                if (mLoggers[mTesters[i]].ContainsKey(id))
                    tester = mTesters[i];
            Log(tester, id, args);
        }

        public void Log(int id, bool condition, params string[] args)
        {
            if (condition)
                Log(id, args);
        }

        /// <summary>
        /// Runs the test with the value when the condition holds.
        /// </summary>
        public void ExpressionTestValue<T>(T value, Action<T> test, bool condition)
        {
            if (condition)
                test(value);
        }
    }
}
