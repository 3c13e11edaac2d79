using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// The views on the UI root (the object it sits on). OpenUI makes a view from its bundle's prefab
    /// (loading the bundle and its dependencies first when needed) or opens the one made before;
    /// views close themselves, and ReleaseUI destroys one.
    /// </summary>
    public class UIManager : UIService<UIManager>
    {
        private KeyValueList<string, UIPanel> mViews = new KeyValueList<string, UIPanel>();

        public Transform UIRootTransform
        {
            get { return transform; }
        }

        #region 打开
        public void OpenUI(IUIEventArg arg)
        {
            OpenUI(null, arg);
        }

        public void OpenUI(object sender, IUIEventArg arg)
        {
            if (arg == null || string.IsNullOrEmpty(arg.UIName) || string.IsNullOrEmpty(arg.UIABName))
            {
                Tester.Instance.Log(TesterUI.Instance, TesterUI.LOG2, arg == null ? "null" : arg.GetType().Name);
                return;
            }
            string abName = Consts.TailWithDotAB(arg.UIABName);
            if (Singletons<AssetBundlesManager>.Instance.GetAB(ref abName) != null)
            {
                Show(sender, arg, abName);
                return;
            }
            new DependencesLoader().Load(abName, loader => Show(sender, arg, abName), true);
        }

        private void Show(object sender, IUIEventArg arg, string abName)
        {
            string name = string.IsNullOrEmpty(arg.UINameOverride) ? arg.UIName : arg.UINameOverride;
            UIPanel view = mViews[name];
            if (view == null)
            {
                view = Create(arg.UIName, name, abName);
                if (view == null)
                    return;
            }
            else if (view.IsOpen && view.PanelShowMode != UIShowMode.PopUp)
            {
                return;
            }
            view.transform.SetAsLastSibling();
            view.Open(sender, arg);
            if (arg.LoadedCallBack != null)
            {
                UINotice notice = Pooling<UINotice>.From();
                notice.UIName = name;
                notice.View = view;
                arg.LoadedCallBack(notice);
                Pooling<UINotice>.To(notice);
            }
        }

        private UIPanel Create(string prefabName, string name, string abName)
        {
            GameObject prefab = Singletons<AssetBundlesManager>.Instance.GetAsset<GameObject>(abName, prefabName);
            if (prefab == null)
            {
                Tester.Instance.Log(TesterUI.Instance, TesterUI.LOG6, abName + " " + prefabName);
                return null;
            }
            GameObject target = Instantiate(prefab, UIRootTransform, false);
            target.name = name;
            UIPanel view = target.GetComponent<UIPanel>();
            if (view == null)
            {
                Tester.Instance.Log(TesterUI.Instance, TesterUI.LOG5, prefabName);
                Destroy(target);
                return null;
            }
            view.openName = name;
            mViews[name] = view;
            return view;
        }
        #endregion

        #region 查找和释放
        /// <summary>
        /// The first view made of type T, open or closed; null when there is none.
        /// </summary>
        public T GetView<T>() where T : class
        {
            foreach (var name in mViews.Keys)
                if (mViews[name] is T view)
                    return view;
            return null;
        }

        /// <summary>
        /// The view of that name; with isOnlyOpened, only while it is open.
        /// </summary>
        public T GetView<T>(string name, bool isOnlyOpened) where T : class
        {
            UIPanel view = mViews[name];
            return view != null && (!isOnlyOpened || view.IsOpen) ? view as T : null;
        }

        /// <summary>
        /// Purges and destroys the view, open or not (it is not closed first).
        /// </summary>
        public void ReleaseUI(string name)
        {
            UIPanel view = mViews[name];
            mViews.Remove(name);
            if (view == null)
            {
                Tester.Instance.Log(TesterUI.Instance, TesterUI.LOG0, name);
                return;
            }
            view.Release();
        }
        #endregion
    }
}
