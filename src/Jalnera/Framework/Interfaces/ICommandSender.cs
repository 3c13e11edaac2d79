/*
 * Sends the numbered command of the numbered controller, optionally with its parameter.
 */
namespace Jalnera.Framework.Interfaces
{
    public interface ICommandSender
    {
        void SendCommand(int controllerName, int commandName, ICommandParam param = null);
    }
}
