namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// An object whose changes take effect when it is marked valid (Vaild) for its system to apply.
    /// </summary>
    public interface IVaildabel
    {
        bool Vaild { get; set; }
    }
}
