/*
 * Notice that carries a request for remote resource version info. Result reads and writes the
 * inherited Value list, and Completion holds the callback to run once the request finishes.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using System.Collections.Generic;

namespace Jalnera.Game
{
	/// <summary>
	/// 表示一个请求联网获取远端资源版本信息的通知类
	/// </summary>
	public class ResVersionGetNotice : CommonValueNotice<List<IResVersionInfo>>, IResVersionGetNotice
	{
		#region IResVersionGetNotice

		/// <summary>
		/// 请求返回的结果
		/// </summary>
		public List<IResVersionInfo> Result
		{
			get
			{
				return Value;
			}
			set
			{
				Value = value;
			}
		}

		/// <summary>
		/// 请求完成后的回调函数
		/// </summary>
		public System.Action Completion
		{
			get;
			set;
		}
		#endregion
	}
}
