namespace Jalnera.Applications.Data
{
    /// <summary>
    /// Describes an asset that a queue unit or a skin stands for.
    /// </summary>
    public class AssetDef
    {
    }
}
