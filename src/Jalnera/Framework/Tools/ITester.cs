namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// A group of log formats registered with Tester under its own ids.
    /// </summary>
    public interface ITester
    {
        string Name { get; set; }
    }
}
