using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Framework.Managers
{
    /// <summary>
    /// The plain notice path (handlers registered by notice name, called in the order added), the way
    /// onto the IOC path, and the commands reached through their controllers.
    /// </summary>
    public class NoticeManager : Singletons<NoticeManager>
    {
        private Dictionary<int, List<NoticeDelegate>> mHandlers = new Dictionary<int, List<NoticeDelegate>>();
        private KeyValueList<int, IController> mControllers = new KeyValueList<int, IController>();

        #region 通知
        public void Register(int noticeName, NoticeDelegate handler)
        {
            List<NoticeDelegate> handlers;
            if (!mHandlers.TryGetValue(noticeName, out handlers))
                mHandlers[noticeName] = handlers = new List<NoticeDelegate>();
            if (handler != null && !handlers.Contains(handler))
                handlers.Add(handler);
        }

        public void Unregister(int noticeName, NoticeDelegate handler)
        {
            List<NoticeDelegate> handlers;
            if (mHandlers.TryGetValue(noticeName, out handlers))
                handlers.Remove(handler);
        }

        /// <summary>
        /// Sends a plain notice of that name, taken from the pool and returned after the handlers ran.
        /// </summary>
        public void SendNotice(int noticeName, bool isIOC = false)
        {
            Notice notice = Pooling<Notice>.From();
            notice.SetNoticeName(noticeName);
            SendNotice(notice, isIOC);
            Pooling<Notice>.To(notice);
        }

        /// <summary>
        /// Calls the handlers registered for the notice's name; isIOC also sends it on the IOC path.
        /// </summary>
        public void SendNotice(INotice notice, bool isIOC = false)
        {
            List<NoticeDelegate> handlers;
            if (notice != null && mHandlers.TryGetValue(notice.Name, out handlers))
            {
                foreach (var handler in handlers.ToArray())
                {
                    if (handlers.Contains(handler))
                        handler(ref notice);
                }
            }
            if (isIOC)
                SendNoticeIOC(ref notice);
        }

        /// <summary>
        /// Sends the notice to the handlers added through IOCManager.AddNotices.
        /// </summary>
        public void SendNoticeIOC(ref INotice notice)
        {
            IOCManager.SendNotice(notice);
        }
        #endregion

        #region 命令
        public void AddController(IController controller)
        {
            mControllers[controller.ControllerName] = controller;
        }

        public void SendCommand(int controllerName, int commandName, ICommandParam param)
        {
            IController controller = mControllers[controllerName];
            if (controller == null)
            {
                Debug.LogWarning("warning: No controller " + controllerName + " for command " + commandName);
                return;
            }
            controller.ExecuteCommand(commandName, param);
        }
        #endregion
    }
}
