using System;
using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The versions the app was packed with, read from the client config ("ResVersions": versions,
    /// deleteVersions, dynamicLoadTestSample) when first asked.
    /// </summary>
    [Serializable]
    public class ResVersionConfig
    {
        private List<ResVersion> mVersions;
        private List<string> mDeleteVersions;
        private List<string> mDynamicLoadTestSample;

        public List<ResVersion> versions { get { Load(); return mVersions; } }

        /// <summary>
        /// The dirs of resources that were deleted.
        /// </summary>
        public List<string> deleteVersions { get { Load(); return mDeleteVersions; } }

        public static bool IsVideoFile(ref string dir)
        {
            return dir != null && dir.EndsWith(".mp4", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The packed record of the resource, found by its name in any case; null when unknown.
        /// </summary>
        public void RefVersionInfo(ref string resName, out ResVersion version)
        {
            string name = resName;
            version = versions.Find(v => string.Equals(v.resource_name, name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Hands the resource names to trace while loading to TesterAssets.
        /// </summary>
        public void SyncDynamicLoadTestSample()
        {
            Load();
            Singletons<TesterAssets>.Instance.DynamicABTestSample = mDynamicLoadTestSample.ToArray();
        }

        private void Load()
        {
            if (mVersions != null)
                return;
            mVersions = new List<ResVersion>();
            mDeleteVersions = new List<string>();
            mDynamicLoadTestSample = new List<string>();
            JSONObject config = Singletons<AssetBundlesManager>.Instance.GetClientConfig("ResVersions");
            if (!config)
                return;
            JSONObject items = config["versions"];
            for (int i = 0; items && i < items.Count; i++)
                mVersions.Add(UnityEngine.JsonUtility.FromJson<ResVersion>(items[i].ToString()));
            for (int i = 0; config["deleteVersions"] && i < config["deleteVersions"].Count; i++)
                mDeleteVersions.Add(config["deleteVersions"][i].str);
            for (int i = 0; config["dynamicLoadTestSample"] && i < config["dynamicLoadTestSample"].Count; i++)
                mDynamicLoadTestSample.Add(config["dynamicLoadTestSample"][i].str);
        }
    }
}
