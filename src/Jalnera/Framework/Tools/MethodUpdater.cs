/*
 * Wraps an Action<int> as an IUpdate, so GameUpdater's OnUpdate calls it each frame with that
 * frame's milliseconds; its late and fixed updates are turned off.
 */
using Jalnera.Framework.Interfaces;
using System;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// Calls one method every frame while it is set with Utils.SetUpdater.
    /// </summary>
    public class MethodUpdater : IUpdate
    {
        private Action<int> mMethod;

        public MethodUpdater(Action<int> method)
        {
            mMethod = method;
        }

        public void AddUpdate() { }
        public void RemoveUpdate() { }

        public void OnUpdate(int dTime)
        {
            // A null method is skipped, so an updater made without one does nothing each frame.
            mMethod?.Invoke(dTime);
        }

        public void OnLateUpdate() { }
        public void OnFixedUpdate(int dTime) { }
        public bool IsUpdate => true;
        public bool IsFixedUpdate => false;
        public bool IsLateUpdate => false;
    }
}
