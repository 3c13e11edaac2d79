namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// The version record of one resource (bundle or config).
    /// </summary>
    public interface IResVersionInfo
    {
        string ResourceName { get; }
        string ResourceDir { get; }
        string VersionCode { get; }
        bool IsAutoUpdate { get; }
        bool IsConfigFile { get; }
        bool IsNeedDynamicUpdate { get; set; }
    }
}
