/*
 * Pooled open argument for MiddleQuitClassWindow, carrying the cancel and confirm callbacks that
 * the window copies in OnOpen. Clean returns the instance to Pooling, and Revert clears Content,
 * both callbacks, UINameOverride and LoadedCallBack.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine.Events;

namespace Game.UI.Window
{
    public class MiddleQuitClassWindowParam : IUIEventArg,IPoolItem
    {
        public UnityAction CancelFunc;
        public UnityAction ConfirmFunc;
        public string UINameOverride { get; set; }

        /// <summary>
        /// UIName is fixed to MiddleQuitClassWindow, and assignments are accepted and discarded.
        /// </summary>
        public string UIName { get { return "MiddleQuitClassWindow"; } set { ; } }

        /// <summary>
        /// The bundle name is computed by Consts.GetUIABName with true each time it is read.
        /// </summary>
        public string UIABName { get { return Consts.GetUIABName("middle_quit_class_window",true); } set{;} }

        public Action<Jalnera.Framework.Interfaces.INotice> LoadedCallBack { get; set; }

        public string Content { get; set; }

        public float StayTime { get; private set; }

        public float DisapearTime { get; private set; }

        /// <summary>
        /// 放回对象池
        /// </summary>
        public void Clean()
        {
            Pooling<MiddleQuitClassWindowParam>.To(this);
        }

        /// <summary>
        /// 归还对象池前，把数据恢复干净状态
        /// </summary>
        public void Revert()
        {
            Content = string.Empty;
            CancelFunc = null;
            ConfirmFunc = null;
            UINameOverride = null;
            LoadedCallBack = null;
        }
    }
}
