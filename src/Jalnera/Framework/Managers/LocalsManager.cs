using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// The localized texts of the app, by key, read from the locals bundle.
    /// </summary>
    public class LocalsManager : Singletons<LocalsManager>
    {
        private KeyValueList<string, string> mTexts = new KeyValueList<string, string>();

        /// <summary>
        /// True while the app runs a version that the store is examining.
        /// </summary>
        public bool IsExamine { get; set; }

        /// <summary>
        /// Reads the texts of the bundle: each text asset is a JSON object of keys and texts.
        /// </summary>
        public void AddTexts(AssetBundle bundle)
        {
            foreach (var name in bundle.GetAllAssetNames())
            {
                TextAsset asset = bundle.LoadAsset<TextAsset>(name);
                JSONObject texts = asset == null ? null : JSONObject.Create(asset.text);
                for (int i = 0; texts && texts.keys != null && i < texts.Count; i++)
                    mTexts[texts.keys[i]] = texts[i].str;
            }
        }

        /// <summary>
        /// The text of the key with the formats put into its {0}, {1}, ...; a key without a text gives
        /// the key itself.
        /// </summary>
        public string Language(string key, params string[] formats)
        {
            string text = mTexts.IsContainsKey(key) ? mTexts[key] : key;
            return formats == null || formats.Length == 0 ? text : string.Format(text, formats);
        }
    }
}
