namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// A group of commands under one number; NoticeManager.SendCommand reaches a command through it.
    /// </summary>
    public interface IController
    {
        int ControllerName { get; }
        void ExecuteCommand(int commandName, ICommandParam param);
    }
}
