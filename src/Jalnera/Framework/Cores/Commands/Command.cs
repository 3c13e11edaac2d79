using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Framework.Cores.Commands
{
    /// <summary>
    /// Base of the app's commands: a component that a controller executes by its Name, with the
    /// sub-command in the param. Purge runs when the command is destroyed.
    /// </summary>
    public class Command : MonoBehaviour
    {
        protected NoticeManager mNoticeManager;

        public virtual int Name
        {
            get { return 0; }
        }

        public virtual void InitCommand(IController controller)
        {
            mNoticeManager = Singletons<NoticeManager>.Instance;
        }

        public virtual void Execute(ICommandParam param)
        {
        }

        protected virtual void Purge()
        {
        }

        private void OnDestroy()
        {
            Purge();
        }
    }
}
