/*
 * Pooled argument for opening the word card table page. Create takes an instance from the pool,
 * the caller fills typeID and cardInfoRes, and Clean hands it back. Revert resets every settable
 * field for reuse, and UIName and UIABName return fixed values.
 */
using DG.Tweening;
using Game.Manager;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class UIWordCardArg : IUIEventArg, IPoolItem
	{
		public string UINameOverride { get; set; }

		public string UIName
		{
			get
			{
				return "WordCardTablePage";
			}
			// The setter discards the assigned value, so UIName always returns the same page name.
			set
			{
			}
		}

		public string UIABName
		{
			get
			{
				return Consts.GetUIABName("ui_word_card");
			}
			set
			{
			}
		}

		public int typeID;

		public ClassifyInfoResource cardInfoRes;

		public System.Action<INotice> LoadedCallBack { get; set; }

		public static UIWordCardArg Create()
		{
			return Pooling<UIWordCardArg>.From();
		}

		public void Clean()
		{
			Pooling<UIWordCardArg>.To(this);
		}

		public void Revert()
		{
			cardInfoRes = null;
			typeID = 0;
			LoadedCallBack = null;
			UINameOverride = null;
		}
	}
}
