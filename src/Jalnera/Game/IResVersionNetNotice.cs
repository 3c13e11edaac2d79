using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// A version request to the server, with what runs once it is answered.
    /// </summary>
    public interface IResVersionNetNotice : ICommandParam
    {
        System.Action Completion { get; set; }
    }
}
