/*
 * Pooled open argument for NoClassTimeWindow, holding the free-class, buy-class and close-page
 * callbacks that the window copies on open. Create draws an instance from Pooling and sets Content
 * and both timings. Clean returns it to the pool, and Revert nulls the callbacks and clears
 * Content.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine.Events;

namespace Game.UI.Window
{
	public class NoClassTimeWindowParam : IUIEventArg, IPoolItem
	{
		public UnityAction FreeClassFunc;
		public UnityAction BuyClassFunc;
		public UnityAction OnClosePageFunc;
		public string UINameOverride { get; set; }

		public string UIName { get { return "NoClassTimeWindow"; } set { ; } }

		public string UIABName { get { return Consts.GetUIABName("no_class_time_window",true); } set{;} }

		public Action<Jalnera.Framework.Interfaces.INotice> LoadedCallBack { get; set; }

		public string Content { get; set; }

		public float StayTime { get; private set; }

		public float DisapearTime { get; private set; }

		/// <summary>
		/// 创建实例
		/// </summary>
		public static NoClassTimeWindowParam Create(string content, float disapearTime = 1f, float stayTime = 0.7f)
		{
			// Called with only a content string, Create gives DisapearTime 1 and StayTime 0.7.
			// None of the three callbacks is set here.
			var instance = Pooling<NoClassTimeWindowParam>.From();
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
			Pooling<NoClassTimeWindowParam>.To(this);
		}

		/// <summary>
		/// 归还对象池前，把数据恢复干净状态
		/// </summary>
		public void Revert()
		{
			Content = string.Empty;
			FreeClassFunc = null;
			BuyClassFunc = null;
			OnClosePageFunc = null;
			UINameOverride = null;
			LoadedCallBack = null;
		}
	}
}
