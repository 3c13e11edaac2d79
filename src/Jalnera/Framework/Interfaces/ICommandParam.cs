namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// What a command is executed with: the sub-command it asks for, and its own data.
    /// </summary>
    public interface ICommandParam
    {
        int SubCommand { get; }
        void SetSubCommand(int subCommand);
    }
}
