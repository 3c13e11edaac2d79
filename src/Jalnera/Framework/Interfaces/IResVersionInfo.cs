namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// The version record of one resource (bundle or config).
    /// </summary>
    public interface IResVersionInfo
    {
        string ResourceName { get; }
    }
}
