/*
 * Keeps one command per Name for a controller number and runs the one asked for, passing the param
 * through.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Framework.Cores.Commands
{
    /// <summary>
    /// Holds the commands of one controller number and executes them by their Name.
    /// </summary>
    public class Controller : IController
    {
        private KeyValueList<int, Command> mCommands = new KeyValueList<int, Command>();

        public Controller(int controllerName)
        {
            ControllerName = controllerName;
        }

        public int ControllerName { get; private set; }

        public void AddCommand(Command command)
        {
            // A command with the same Name replaces the earlier one, and InitCommand receives this
            // controller.
            mCommands[command.Name] = command;
            command.InitCommand(this);
        }

        public void ExecuteCommand(int commandName, ICommandParam param)
        {
            // An unknown command name reads as null here, so a warning is logged and nothing runs.
            Command command = mCommands[commandName];
            if (command == null)
            {
                Debug.LogWarning("warning: No command " + commandName + " in controller " + ControllerName);
                return;
            }
            command.Execute(param);
        }
    }
}
