using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System;
using UnityEngine;
using UnityEngine.Events;
using Object = UnityEngine.Object;
using Jalnera.Applications.Interfaces;

namespace Jalnera.Game
{
	/// <summary>
	/// UI notice.
	/// </summary>
	public class UINotice : Notice, IUINotice
	{
		/// <summary>
		/// Open name.
		/// 资源名称，同时也是窗口名称
		/// </summary>
		public string openName;

		/// <summary>
		/// AB包的名称
		/// </summary>
		public string ABName;

		public UnityAction OnMSGOpen { get; set; }

		public UnityAction OnMSGClose { get; set; }

		public string MSGContent;

        public int mPageType;

		public UIKind uiKind;

		/// <summary>
		/// Reinit the specified subCommand, openName { IView.openName } and kind { IView.uiKind }.
		/// </summary>
		public void Reinit(int subCommand, string openNameValue, UIKind kind)
		{
			// Only sub-command, name and kind are set; ABName, callbacks, content and UIArg keep
			// their current values.
			this.SetSubCommand(subCommand);
			this.openName = openNameValue;
			this.uiKind = kind;
		}

		public override void Revert()
		{
			base.Revert();

			this.ABName = string.Empty;
			this.OnMSGOpen = null;
			this.OnMSGClose = null;
			this.MSGContent = string.Empty;
			openName = string.Empty;
			// View, IsShowBtn, mPageType and uiKind are not reset here, so a reused pooled notice
			// keeps them.
			this.UIArg = null;
		}

		/// <summary>
		/// Call the specified subCommand, openName and isRelease | kind { IView.uiKind }.
		/// If you wanna use over param to invoke, you should use Reinit method to reset UINotice.
		/// </summary>
		public void Call(int subCommand, string openNameValue, UIKind kind = UIKind.None, bool isRelease = false)
		{
			//  input the data...
			this.Reinit(subCommand, openNameValue, kind);

			// With a null or empty name nothing is sent, though the notice is still released if
			// asked.
			if (!string.IsNullOrEmpty(openNameValue))
			{
				NoticeMgr.SendCommand(GameLauncher.UI_CONTROLLER, -3001, this);
			}

			if (isRelease)
			{
				// After release the notice is back in the pool; the caller must stop using it.
				Pooling<UINotice>.To(this, null);
			}
		}

		#region UINotice interface..
		public string UIName
		{
			get
			{
				return this.openName;
			}
			set
			{
				this.openName = value;
			}
		}

		public string AssetBundleName
		{
			get
			{
				return this.ABName;
			}
			set
			{
				this.ABName = value;
			}
		}

		public IView View
		{
			get;set;
		}

		public bool IsShowBtn
		{
			get;set;
		}

		public IUIEventArg UIArg
		{
			get;set;
		}
		#endregion
	}
}
