/*
 * UI notice that is also a command parameter, a notice and disposable, carrying a UI name, an
 * asset bundle name and a view.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;

namespace Jalnera.Applications.Interfaces
{
    public interface IUINotice : ICommandParam, INotice, IDispose
    {
        string UIName { get; set; }
        string AssetBundleName { get; set; }
        IView View { get; set; }
    }
}
