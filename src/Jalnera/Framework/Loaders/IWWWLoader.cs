namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// A loader that WWWLoaderDone reports.
    /// </summary>
    public interface IWWWLoader
    {
    }
}
