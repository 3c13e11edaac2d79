namespace Jalnera.Game
{
	/// <summary>
	/// Notice ids for scenario and timeline flow; the 12000 range drives mission progress and the
	/// 13000 range drives UI and tags.
	/// </summary>
	public class ScenarioConsts
	{
		/// <summary>
		/// 在时间轴播放完进度块后，通知游戏逻辑更新地图关卡计数信息
		/// </summary>
		public const int NOTICE_UPDATE_MAP_MISSION_TIMELINE_BLOCK = 12000;
		/// <summary>
		/// 通知关卡跟踪状态机切换状态进行自动跟踪
		/// </summary>
		public const int NOTICE_MISSIONS_FSM_TO_AUTO_FOLLOW = 12001;
		/// <summary>
		/// 表示游戏逻辑继续的通知
		/// </summary>
		public const int NOTICE_CONTINUE_GAME_FROM_TIMELINE = 12002;
		/// <summary>
		/// 通知时间轴检查地图跳跃的通知
		/// </summary>
		public const int NOTICE_CHECK_NEXT_MISSION_IN_TIMELINE = 12003;
		/// <summary>
		/// 卸载已缓存的关卡
		/// </summary>
		public const int NOTICE_PURGING_MISSION_PREFAB = 12004;
		/// <summary>
		/// 检查跳跃关
		/// </summary>
		public const int NOTICE_CHECK_MISSION_SKIPPING = 12005;

		/// <summary>
		/// 表示显示业务UI的通知
		/// </summary>
		public const int NOTICE_DISPLAY_COMMIT_UI = 13000;
		/// <summary>
		/// 表示支持游戏标记播放的通知
		/// </summary>
		public const int NOTICE_PLAY_TAG = 13001;
	}
}
