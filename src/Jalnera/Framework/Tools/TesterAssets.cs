/*
 * Registers the asset loader's log messages with the shared Tester under ids 1 to 18, and adds
 * helpers that log load results and list an AssetBundle's contents when an asset is missing. The
 * constructor adds this instance to Tester and fills its id table, so messages can be printed with
 * Tester.Instance.Log(TesterAssets.Instance, id, ...). The helpers carry Conditional("G_LOG").
 * Calls to them are compiled out unless G_LOG is defined where they are called, and that includes
 * the updates to DebugDependenceRecursion. The OnTest handlers compare a parameter against the
 * DynamicABTestSample names.
 */
using System.Diagnostics;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 资产加载器 log
    /// 支持 Obj Bundle Scene
    /// </summary>
    public class TesterAssets : Singletons<TesterAssets>, ITester
    {
        /// <summary>
        /// 我是log-id
        /// </summary>
        public const int LOG0 = 0;
        /// <summary>
        /// Ids are unique only within this tester, and other testers reuse the same numbers.
        /// Tester.Log(int id, ...) without a tester picks the most recently added tester that
        /// registered the id.
        /// </summary>
        public const int LOG1 = 1;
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
        public const int LOG15 = 15;
        public const int LOG16 = 16;
        public const int LOG17 = 17;
        public const int LOG18 = 18;

        /// <summary>
        /// 当前引用的用于测试的数据
        /// </summary>
        public string[] DynamicABTestSample { get; set; } = new string[0];

        public TesterAssets()
        {
            // AddTester acts once per tester: a repeat returns early, so AddLogger calling it
            // again does nothing more. On the first add, the empty Name becomes the type name
            // "TesterAssets".
            Tester _instance = Tester.Instance;
            // queue to Tester
            _instance.AddTester(this);
            // register
            _instance.AddLogger(this, LOG1, "log: Get asset success, name: {0}");
            _instance.AddLogger(this, LOG2, "log: AB added, name: {0}");
            // Tester picks the level from the text prefix. "error" goes to Debug.LogError and
            // "warning" to Debug.LogWarning. Anything else, such as the unprefixed LOG4, goes to
            // Debug.Log.
            _instance.AddLogger(this, LOG3, "warning: Get AB Failed, name: {0}");
            _instance.AddLogger(this, LOG4, "{0} do not need to update.");
            _instance.AddLogger(this, LOG5, "log: Check {0} dependenced -> {1}");
            _instance.AddLogger(this, LOG6, "error: Load file failed : {0}, Error: {1}");
            // This message has no placeholder, so any arguments passed with it are not shown.
            _instance.AddLogger(this, LOG7, "error: Manifest is null!:");
            // For a colour given with "#", Tester strips the "#" and wraps the formatted text via
            // SetTextColor with the remaining hex.
            _instance.AddLogger(this, LOG8, "log: Asset item component collected. load id: {0}", "#F82AF8");
            _instance.AddLogger(this, LOG9, "log: Invalid AssetsLoader：{0}");
            _instance.AddLogger(this, LOG10, "log: Asset load retry time out of max: {0}");
            _instance.AddLogger(this, LOG11, "log: AssetsLoader loaded: {0}");
            _instance.AddLogger(this, LOG12, "warning: AssetBundle loaded, from WWW << {0}");
            _instance.AddLogger(this, LOG13, "error: AssetsLoader's assetBundle is null.");
            // Three placeholders: string.Format throws a FormatException if a caller passes fewer
            // than three arguments.
            _instance.AddLogger(this, LOG14, "error: AssetsLoader load failed: {0}, response code: {1}, \n url is {2}");
            _instance.AddLogger(this, LOG15, "log: Asset item component get from pool. id is {0}", "#F82AF8");
            _instance.AddLogger(this, LOG16, "log: Asset item component start. load id: {0}", "#F82AF8");
            _instance.AddLogger(this, LOG17, "error: Do not found the asset in simulate assets, name is {0}");
            _instance.AddLogger(this, LOG18, "log: Asset load retry {0}");
        }

        #region 工具方法

        /// <summary>
        /// 资源加载完成后输出 log
        /// </summary>
        /// <param name="logID"></param>
        /// <param name="assets"></param>
        /// <param name="url"></param>
        [System.Diagnostics.Conditional("G_LOG")]
        public void LogAfterLoaded(int logID, UnityEngine.AssetBundle assets, string url)
        {
            // When assets is null, the caller's logID is ignored and LOG13 is logged instead, with
            // no url.
            if (assets != null)
                Tester.Instance.Log(TesterAssets.Instance, logID, url);
            else
                Tester.Instance.Log(TesterAssets.Instance, LOG13);
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void CheckIsLoadAgin(ref string url, string assetNamePart)
        {
        }

        /// <summary>
        /// 递归增量
        /// </summary>
        [Conditional("G_LOG")]
        public void UpdateDependenceRecursion()
        {
            // This runs only when G_LOG is defined at the call site; otherwise the call is removed
            // and the counter keeps its value.
            DebugDependenceRecursion++;
        }

        /// <summary>
        /// 递归减量
        /// </summary>
        [Conditional("G_LOG")]
        public void RevertDependenceRecursion()
        {
            DebugDependenceRecursion--;
        }

        /// <summary>
        /// Log出所有校验不通过的资产
        /// </summary>
        /// <param name="isLackAsset"></param>
        /// <param name="abName"></param>
        /// <param name="subAssetName"></param>
        [Conditional("G_LOG")]
        public void CheckAssetValidable(bool isLackAsset, ref string abName, ref string subAssetName)
        {
            // The constructor registers no message under LOG0, so Tester joins abName and
            // subAssetName with a space and prints them only when isLackAsset is true. For
            // example, "ui" and "icon" give "ui icon" through Debug.Log.
            Tester.Instance.Log(TesterAssets.Instance, LOG0, isLackAsset, abName, subAssetName);

            if (!isLackAsset)
                return;

            // GetAB takes abName by ref, passing on the reference this method received.
            var ab = AssetBundlesManager.Instance.GetAB(ref abName);
            if (ab != null)
            {
                var abNames = ab.GetAllAssetNames();
                for (int i = 0, count = abNames.Length; i < count; i++)
                {
                    // Each asset is loaded only to read its runtime type name. A null result is
                    // reported as "nil".
                    var itemObj = ab.LoadAsset(abNames[i]);
                    var typeName = itemObj != null ? itemObj.GetType().Name : "nil";
                    // This is logged under TesterBaseApp with id -1, so the single argument is
                    // printed as is. Its leading "warning" sends it to Debug.LogWarning.
                    Tester.Instance.Log(TesterBaseApp.Instance, -1, "warning: Asset in AB ".Append(abName, ", sub asset - ", abNames[i], ", type is - ", typeName));
                }
            }
        }
        #endregion

        #region CBEvents
        public void OnTestLoaderStart(string param)
        {
            // DynamicABTestSample starts as an empty array, so these loops run zero times until it
            // is set. Matching is by substring, and the first match stops the loop.
            foreach (var item in DynamicABTestSample)
            {
                if (param.Contains(item))
                {
                    break;
                }
            }
        }

        public void OnTestFirstBatchesRes(IResVersionInfo param)
        {
            foreach (var item in DynamicABTestSample)
            {
                if (param.ResourceName.Contains(item))
                {
                    break;
                }
            }
        }

        public void OnTestDynamicAB(IResVersionInfo param)
        {
            foreach (var item in DynamicABTestSample)
            {
                if (param.ResourceName.Contains(item))
                {
                    break;
                }
            }
        }

        public void OnTestCheckDynamicRes(IResVersionInfo param)
        {
            foreach (var item in DynamicABTestSample)
            {
                if (param.ResourceName.Contains(item))
                {
                    break;
                }
            }
        }

        public void OnTestDirFromDeviceLocalChecked(string param)
        {
            foreach (var item in DynamicABTestSample)
            {
                if (param.Contains(item))
                {
                    break;
                }
            }
        }

        public void OnTestAutoUpdateItem(string param)
        {
            foreach (var item in DynamicABTestSample)
            {
                if (param.Contains(item))
                {
                    break;
                }
            }
        }
        #endregion

        #region ITester
        /// <summary>
        /// Set by Tester.AddTester to the type name when it is empty at registration.
        /// </summary>
        public string Name { get; set; }
        #endregion

        #region Debug Properties
        /// <summary>
        /// Changed only through UpdateDependenceRecursion and RevertDependenceRecursion, or through
        /// this public setter.
        /// </summary>
        public int DebugDependenceRecursion { get; set; }
        #endregion
    }
}
