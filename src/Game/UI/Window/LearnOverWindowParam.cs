/*
 * Pooled open argument for LearnOverWindow, which reads only backAction from it. Create pulls an
 * instance from Pooling and sets Content and both timings. Clean returns it, and Revert wipes
 * Content and the callbacks.
 */
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine.Events;

namespace Game.UI.Window
{
	public class LearnOverWindowParam : IUIEventArg,IPoolItem
	{
		public UnityAction backAction;
		public string UINameOverride { get; set; }

		public string UIName { get { return "LearnOverWindow"; } set { ; } }

		/// <summary>
		/// Each read passes the bundle key with true to Consts.GetUIABName, and the setter ignores
		/// its value.
		/// </summary>
		public string UIABName { get { return Consts.GetUIABName("learn_over_window",true); } set{;} }

		public Action<Jalnera.Framework.Interfaces.INotice> LoadedCallBack { get; set; }

		public string Content { get; set; }

		public float StayTime { get; private set; }


		public float DisapearTime { get; private set; }

		/// <summary>
		/// 创建实例
		/// </summary>
		public static LearnOverWindowParam Create(string content, float disapearTime = 1f, float stayTime = 0.7f)
		{
			var instance = Pooling<LearnOverWindowParam>.From();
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
			Pooling<LearnOverWindowParam>.To(this);
		}

		/// <summary>
		/// 归还对象池前，把数据恢复干净状态
		/// </summary>
		public void Revert()
		{
			// The timings stay as they are because Create overwrites them each time it hands an
			// instance out.
			Content = string.Empty;
			backAction = null;
			UINameOverride = null;
			LoadedCallBack = null;
		}
	}
}
