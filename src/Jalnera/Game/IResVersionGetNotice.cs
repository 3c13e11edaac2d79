using System.Collections.Generic;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// The resource versions that the server's list showed outdated.
    /// </summary>
    public interface IResVersionGetNotice : IResVersionNetNotice, INotice, IPoolItem
    {
        List<IResVersionInfo> Result { get; set; }
    }
}
