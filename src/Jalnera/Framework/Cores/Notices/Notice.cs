using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Cores.Notices
{
    /// <summary>
    /// The plain notice: a name, an optional receiver, and a sub-command when it is sent to a command.
    /// Pooled; Revert and Dispose put it back to its unused state through Purge.
    /// </summary>
    public class Notice : INotice, ICommandParam, IPoolItem, IDispose
    {
        public int Name { get; private set; }

        public INoticeSender NoticeSender { get; set; }

        public bool IsRecivedNotice { get; set; }

        public int SubCommand { get; private set; }

        protected NoticeManager NoticeMgr
        {
            get { return Singletons<NoticeManager>.Instance; }
        }

        public void SetNoticeName(int noticeName)
        {
            Name = noticeName;
        }

        public void SetSubCommand(int subCommand)
        {
            SubCommand = subCommand;
        }

        public bool CheckSender(INoticeSender sender)
        {
            return NoticeSender == null || NoticeSender == sender;
        }

        /// <summary>
        /// Sends this notice to a command: controller, command and the sub-command it asks for.
        /// </summary>
        public void Call(int controllerName, int commandName, int subCommand)
        {
            this.SendCommand(controllerName, commandName, subCommand);
        }

        protected virtual void Purge()
        {
            Name = 0;
            SubCommand = 0;
            NoticeSender = null;
            IsRecivedNotice = false;
        }

        public virtual void Revert()
        {
            Purge();
        }

        public virtual void Dispose()
        {
            Purge();
        }
    }
}
