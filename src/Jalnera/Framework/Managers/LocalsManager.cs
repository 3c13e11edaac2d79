using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// The localized texts of the app, by key.
    /// </summary>
    public class LocalsManager : Singletons<LocalsManager>
    {
        private KeyValueList<string, string> mTexts = new KeyValueList<string, string>();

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
