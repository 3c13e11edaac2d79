/*
 * Contract for objects that can be released and can report whether they have been.
 */
namespace Jalnera.Applications.Interfaces
{
    public interface IEntitasComponentRelease
    {
        void Release();
        bool IsReleased { get; }
    }
}
