using Jalnera.Framework.Interfaces;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// The framework's frame driver. The start's Update, LateUpdate and FixedUpdate hand each frame to
    /// it; it runs the methods queued by CallLater once, the per-frame handlers added with Add, and the
    /// IUpdate objects set with Utils.SetUpdater. Times are the frame's milliseconds.
    /// </summary>
    public class GameUpdater : Singletons<GameUpdater>
    {
        private List<Action<int>> mCallLaters = new List<Action<int>>();
        private List<(Action<int> method, string name)> mHandlers = new List<(Action<int> method, string name)>();
        private List<IUpdate> mUpdaters = new List<IUpdate>();
        private int mLastMilliseconds = Now();
        private int mLastFixedMilliseconds = Now();

        #region 注册
        /// <summary>
        /// Runs the method once, on the next frame.
        /// </summary>
        public void CallLater(Action<int> method)
        {
            mCallLaters.Add(method);
        }

        /// <summary>
        /// Runs the method every frame until it is removed under the same name.
        /// </summary>
        public void Add(Action<int> method, string name = "")
        {
            if (!mHandlers.Contains((method, name)))
                mHandlers.Add((method, name));
        }

        public void Remove(Action<int> method, string name = "")
        {
            mHandlers.Remove((method, name));
        }

        public void AddUpdater(IUpdate item)
        {
            if (mUpdaters.Contains(item))
                return;
            mUpdaters.Add(item);
            item.AddUpdate();
        }

        public void RemoveUpdater(IUpdate item)
        {
            if (mUpdaters.Remove(item))
                item.RemoveUpdate();
        }
        #endregion

        #region 帧
        public void OnUpdate()
        {
            int dTime = Elapsed(ref mLastMilliseconds);

            var callLaters = mCallLaters.ToArray();
            mCallLaters.Clear();
            foreach (var method in callLaters)
                method(dTime);
            foreach (var item in mHandlers.ToArray())
                if (mHandlers.Contains(item))
                    item.method(dTime);
            foreach (var item in mUpdaters.ToArray())
                if (item.IsUpdate && mUpdaters.Contains(item))
                    item.OnUpdate(dTime);
        }

        public void OnLateUpdate()
        {
            foreach (var item in mUpdaters.ToArray())
                if (item.IsLateUpdate && mUpdaters.Contains(item))
                    item.OnLateUpdate();
        }

        public void OnFixedUpdate()
        {
            int dTime = Elapsed(ref mLastFixedMilliseconds);
            foreach (var item in mUpdaters.ToArray())
                if (item.IsFixedUpdate && mUpdaters.Contains(item))
                    item.OnFixedUpdate(dTime);
        }

        /// <summary>
        /// Whole milliseconds since the last call, from the clock, so the frames add up to the time
        /// passed.
        /// </summary>
        private static int Elapsed(ref int last)
        {
            int now = Now();
            int dTime = now - last;
            last = now;
            return dTime;
        }

        private static int Now()
        {
            return (int)Math.Round(Time.time * 1000);
        }
        #endregion
    }
}
