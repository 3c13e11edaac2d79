using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using System;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// Open argument of MessageBoxWindow: the texts, which buttons show, the answer's callback, and
    /// for a tip the seconds after which it closes by itself.
    /// </summary>
    public class MessageBoxWindowParam : IUIEventArg, IPoolItem
    {
        public string title;
        public string content;
        public bool hasConfirm;
        public bool hasCancel;
        /// <summary>
        /// True for the confirm button, false for cancel.
        /// </summary>
        public Action<bool> onAnswer;
        public float closeTime;

        public string UINameOverride { get; set; }
        public string UIName { get { return "MessageBoxWindow"; } set { } }
        public string UIABName { get { return "ui/ui_message_box.ab"; } set { } }
        public Action<INotice> LoadedCallBack { get; set; }

        public static MessageBoxWindowParam Create(string title, string content, bool hasConfirm, bool hasCancel, Action<bool> onAnswer)
        {
            MessageBoxWindowParam param = Pooling<MessageBoxWindowParam>.From();
            param.title = title;
            param.content = content;
            param.hasConfirm = hasConfirm;
            param.hasCancel = hasCancel;
            param.onAnswer = onAnswer;
            return param;
        }

        public void Revert()
        {
            title = content = UINameOverride = null;
            onAnswer = null;
            closeTime = 0;
        }
    }
}
