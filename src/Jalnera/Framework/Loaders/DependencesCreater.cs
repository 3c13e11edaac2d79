/*
 * Gathers into a list supplied by the caller every asset bundle that a given bundle depends on,
 * using the manifest held by AssetBundlesManager. AddDependencies asks the manifest for a bundle's
 * dependencies, appends each one through AppendQueue, and recurses into each name not yet checked.
 * AfterResultAdded runs once for each name that is really added to the list.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 依赖生成器
    /// </summary>
    public class DependencesCreater
    {
        public AssetBundlesManager Manager => Singletons<AssetBundlesManager>.Instance;
        public List<string> ABWaitingList => mABWaitingList;
        //只是获取依赖
        public bool OnlyGetDependeces { get; set; }
        //添加结果后，对结果的操作
        public Action AfterResultAdded { get; set; }

        private string mDependenceTemp;
        private List<string> mABWaitingList;
        /// <summary>
        /// Names already expanded. It stops repeats and cycles, and it persists across calls until
        /// ResetDependenceChecked, so a later call only appends names it has already expanded.
        /// </summary>
        private KeyValueList<string, bool> mDependenceChecked;

        public DependencesCreater(List<string> resultList, Action onResultAdded = null)
        {
            mABWaitingList = resultList;
            AfterResultAdded = onResultAdded;
            mDependenceChecked = new KeyValueList<string, bool>();
        }

        public void Clean()
        {
            Utils.Reclaim(ref mDependenceChecked);
            mABWaitingList = null;
            AfterResultAdded = null;
        }

        //增加依赖
        public void AddDependencies(string abName)
        {
            // Without a manifest nothing is added.
            if (Manager.ABManifest == null)
            {
                return;
            }

            string[] denpendenceNames = Manager.ABManifest.GetAllDependencies(abName);
            int i = 0, Lenth = denpendenceNames.Length;
            if (Lenth > 0)
            {
                for (; i < Lenth; i++)
                {
                    mDependenceTemp = denpendenceNames[i];
                    AppendQueue(ref mABWaitingList, ref mDependenceTemp);
                    //用于优化效率
                    if (mDependenceChecked.IsContainsKey(mDependenceTemp) == false)
                    {
                        mDependenceChecked[mDependenceTemp] = true;
                        //判断依赖的 AB 包是否还依赖其他包（其实具体的 AB 包的依赖手动使用引擎工作窗口可以查看）
                        AddDependencies(mDependenceTemp);
                    }
                }
            }
        }

        public void AppendQueue(ref List<string> list, ref string relativePath)
        {
            // A null list is ignored and a name already present is skipped. IndexOf scans the
            // whole list, so each add costs time in proportion to its length.
            if (list != null && list.IndexOf(relativePath) == -1)
            {
                list.Add(relativePath);
                AfterResultAdded?.Invoke();
            }
        }

        public void ResetDependenceChecked()
        {
            mDependenceChecked.Clear();
        }
    }
}
