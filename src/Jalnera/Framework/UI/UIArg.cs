/*
 * The plain pooled open argument that ViewLoader and UICommand build and UIManager.OpenUI reads.
 * CreateArg takes an instance from the pool and sets its name, bundle and callback. Revert clears
 * every property, so a reused instance starts empty.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using System;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// The plain open argument: a view's name and bundle, and optional string parameters for it.
    /// </summary>
    public class UIArg : IUIEventArg, IPoolItem
    {
        public string UINameOverride { get; set; }
        public string UIName { get; set; }
        public string UIABName { get; set; }
        public Action<INotice> LoadedCallBack { get; set; }
        public string[] UIStringParams { get; private set; }

        public static UIArg CreateArg(string uiName, string abName, Action<INotice> loadedCallBack = null)
        {
            UIArg arg = Pooling<UIArg>.From();
            arg.UIName = uiName;
            arg.UIABName = abName;
            arg.LoadedCallBack = loadedCallBack;
            return arg;
        }

        /// <summary>
        /// Returns the same argument, so it can be chained after CreateArg; called with no values,
        /// the parameters become an empty array, not null.
        /// </summary>
        public UIArg SetUIStringParmas(params string[] values)
        {
            UIStringParams = values;
            return this;
        }

        public void Revert()
        {
            UINameOverride = null;
            UIName = null;
            UIABName = null;
            LoadedCallBack = null;
            UIStringParams = null;
        }
    }
}
