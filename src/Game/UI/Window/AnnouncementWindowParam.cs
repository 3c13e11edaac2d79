/*
 * Pooled open argument for AnnouncementWindow, naming the window and its asset bundle through
 * fixed getters. Create takes an instance from Pooling and fills Content and the two timings.
 * Clean hands it back to the pool, and Revert clears the text and callbacks.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine.Events;
using Jalnera.Game;

namespace Game.UI.Window
{
	public class AnnouncementWindowParam : IUIEventArg,IPoolItem
	{
		public UnityAction backAction;
		public string UINameOverride { get; set; }

		/// <summary>
		/// The setter discards its value, so UIName always reads AnnouncementWindow.
		/// </summary>
		public string UIName { get { return "AnnouncementWindow"; } set { ; } }

		public string UIABName { get { return Consts.GetUIABName("announcement_window",true); } set{;} }

		public Action<Jalnera.Framework.Interfaces.INotice> LoadedCallBack { get; set; }

		public string Content { get; set; }

		public float StayTime { get; private set; }

		public float DisapearTime { get; private set; }
		
		public string content;

		/// <summary>
		/// 创建实例
		/// </summary>
		public static AnnouncementWindowParam Create(string content, float disapearTime = 1f, float stayTime = 0.7f)
		{
			var instance = Pooling<AnnouncementWindowParam>.From();
			instance.Content = content;
			instance.DisapearTime = disapearTime;
			instance.StayTime = stayTime;
			return instance;
		}

		/// <summary>
		/// 放回对象池
		/// </summary>
		public void Clean()
		{
			Pooling<AnnouncementWindowParam>.To(this);
		}

		/// <summary>
		/// 归还对象池前，把数据恢复干净状态
		/// </summary>
		public void Revert()
		{
			// StayTime and DisapearTime are not reset here because Create writes both each time it
			// hands an instance out.
			Content = string.Empty;
			backAction = null;
			UINameOverride = null;
			LoadedCallBack = null;
		}
	}
}
