using Jalnera.Framework.Interfaces;
using System;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// What a view is opened with: its name (UINameOverride opens another instance under that name),
    /// its bundle, and the callback that gets the notice once it is open.
    /// </summary>
    public interface IUIEventArg
    {
        string UINameOverride { get; set; }
        string UIName { get; set; }
        string UIABName { get; set; }
        Action<INotice> LoadedCallBack { get; set; }
    }
}
