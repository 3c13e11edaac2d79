/*
 * UI component contract that adds a Vaild flag and Release to IEntitasComponent.
 */
using Jalnera.Applications.Interfaces;

namespace Jalnera.Applications.Interfaces
{
    public interface IUI : Jalnera.Applications.Interfaces.IEntitasComponent
    {
        bool Vaild { get; set; }

         void Release();
    }
}
