/*
 * Describes one load request: a load type, a bundle name and an optional dynamic load name.
 * LoadAlway is true only when isLoadAlway is set and the bundle name is non-empty. Dispose resets
 * every field and sets LoadType to -1.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 只有加载套件支持的加载
    /// </summary>
    public class SimpleLoaderResItem : IDispose
    {
        public SimpleLoaderResItem(int loadType, string ABNameValue,
            string dynamicLoadName = "", bool isLoadAlway = false)
        {
            LoadType = loadType;
            ABName = ABNameValue;
            DynamicLoadName = dynamicLoadName;
            LoadAlway = StringExtensions.IsNullOrEmpty(ABNameValue) == false && isLoadAlway;
        }

        public void Dispose()
        {
            ABName = string.Empty;
            LoadType = -1;
            LoadAlway = false;
            DynamicLoadName = string.Empty;
        }

        public int LoadType { get; set; }
        public bool LoadAlway { get; set; }
        public string ABName { get; set; }
        public string DynamicLoadName { get; set; }
    }
}
