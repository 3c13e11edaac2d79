namespace Jalnera.Framework.Interfaces
{
    public interface ICommandSender
    {
        void SendCommand(int controllerName, int subCommandName, ICommandParam param = null);
    }
}
