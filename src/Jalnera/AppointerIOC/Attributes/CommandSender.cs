using System;

namespace Jalnera.AppointerIOC.Attributes
{
    /// <summary>
    /// Marks an appointed handler that fills a command param: once it has run, the param goes to the
    /// command (controller, command, sub-command).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CommandSender : Attribute
    {
        public CommandSender(int controllerName, int commandName, int subCommand, int priority = 0)
        {
            ControllerName = controllerName;
            CommandName = commandName;
            SubCommand = subCommand;
            Priority = priority;
        }

        public int ControllerName { get; private set; }
        public int CommandName { get; private set; }
        public int SubCommand { get; private set; }
        public int Priority { get; private set; }
    }
}
