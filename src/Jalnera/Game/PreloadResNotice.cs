/*
 * Pooled notice that asks for the preload resource list by appointing GetPreloadResList with
 * itself, and carries the result as an array of PreloadItem. GetPreloadRes chains the caller's
 * callback ahead of OnPurge. When the first loader completes, the caller's callback runs first and
 * the notice then returns to its pool, where Purge reclaims the array and clears the callback.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;

namespace Jalnera.Game
{
	/// <summary>
	/// 表示一个用于请求预加载资源的通知类
	/// </summary>
	public class PreloadResNotice : CommonValueNotice<PreloadItem[]>, IPreloadResNotice
	{
		protected override void Purge()
		{
			base.Purge();
			Framework.Tools.Utils.Reclaim(ref Value, true, false);
			// Cleared so a reused notice does not call a previous owner's callbacks.
			OnFirstResLoadCompleted = null;
		}

		/// <summary>
		/// 启动获取预加载资源列表的流程
		/// </summary>
		/// <param name="firstResLoadCompleted">首批预加载资源描述的 SimpleLoader 加载完成回调</param>
		public void GetPreloadRes(System.Action<SimpleLoader> firstResLoadCompleted)
		{
			OnFirstResLoadCompleted += firstResLoadCompleted;
			// Added after the caller's delegate so the caller still sees the notice before it is
			// pooled; because of +=, repeated calls stack callbacks.
			OnFirstResLoadCompleted += OnPurge;

			"GetPreloadResList".Appoints<IPreloadResNotice>(string.Empty, this);
		}

		private void OnPurge(SimpleLoader target)
		{
			Pooling<PreloadResNotice>.To(this, null);
		}

		/// <summary>
		/// 首批预加载资源加载回调
		/// </summary>
		public System.Action<SimpleLoader> OnFirstResLoadCompleted
		{
			get;
			set;
		}
	}
}
