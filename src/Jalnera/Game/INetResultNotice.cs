using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// A net command's result, sent under the command's result name.
    /// </summary>
    public interface INetResultNotice : INotice, IPoolItem
    {
        int NetSub { get; set; }
        bool IsOk { get; set; }
        GameServerResult Result { get; set; }
    }
}
