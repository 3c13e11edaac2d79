using System.Collections.Generic;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// The lessons page's data: the levels (table EnMissionCfg.Levels) and their lessons (table
    /// EnMissionCfg.Lessons) with the player's progress (the lessons learned), the chosen level,
    /// the next lesson, the lesson setting (table EnMissionCfg.LessonSetting), the top bar that goes
    /// with a page, and the lesson's progress when its game was played ("SavePlayedData").
    /// </summary>
    public class LessonDataContainer : ContainerIOC
    {
        public const int NOTICE_NEXT_LESSON = 2088;

        private ClickLevelItem mOnLevelItemClick;
        private int mChooseLevel = 1;
        private List<IItemData> mLevels;

        private ProxyEnMissions Missions
        {
            get { return ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)DataProxyType.EnvelopMission); }
        }

        private static List<int> Learned
        {
            get { return Singletons<PlayerLocalData>.Instance.PlayerInfo.learned_lessons; }
        }

        public override void Start()
        {
            base.Start();
            Register<CommonValueNotice<List<IItemData>>, IValueHolder<List<IItemData>>>("GetListItemDataNotice", Pooling<CommonValueNotice<List<IItemData>>>.Instance);
            Register<PlayedDataNotice, IPlayedData>("PlayedDataNotice", Pooling<PlayedDataNotice>.Instance);
        }

        public override void Finish()
        {
            base.Finish();
            SetAppoint<IValueHolder<int>>(this, SetLessonChooseLevel);
            SetAppoint<INotice>(this, InitLessonData);
            SetAppoint<IValueHolder<List<IItemData>>>(this, UpdateLevelListData);
            SetAppoint<INotice>(this, GetNextLesson);
            SetAppoint<INotice>(this, UpdateCourseProgress);
            SetAppoint<IValueHolder<List<IItemData>>>(this, GetLessonListByLevel);
            SetAppoint<IValueHolder<JSONObject>>(this, GetLessonLevelSettingConfig);
            SetAppoint<INotice>(this, ChangeTopicsWithUI);
            SetAppoint<IPlayedData>(this, SavePlayedData);
        }

        private void SetLessonChooseLevel(ref IValueHolder<int> target)
        {
            mChooseLevel = target.GetValue();
        }

        /// <summary>
        /// Takes the level cards' tap handler; the lesson setting is ready, which the missions'
        /// observers are told.
        /// </summary>
        private void InitLessonData(ref INotice target)
        {
            mOnLevelItemClick = "InitLessonData".GetVar<ClickLevelItem>(null);
            "InitLessonData".ReleaseVars();
            mLevels = null;
            var notice = new Notice();
            notice.SetNoticeName((int)Notification.LESSON_SETTING_CHANGE);
            Missions.Notify(notice);
        }

        /// <summary>
        /// The level cards' data, one a row of the levels table.
        /// </summary>
        private void UpdateLevelListData(ref IValueHolder<List<IItemData>> target)
        {
            mLevels = new List<IItemData>();
            ModelConfigBase levels = Missions.GetTabelModel(EnMissionCfg.Levels);
            for (int i = 0; i < levels.Source.Count; i++)
            {
                JSONObject row = levels.Source[i];
                mLevels.Add(new LessonViewItemData
                {
                    level = row.GetIntValue("id"),
                    levelIndex = i,
                    levelTitle2 = row.GetStringValue("level_title"),
                    levelDesc2 = row.GetStringValue("level_desc"),
                    isLevelUnlock = row.GetBoolValue("is_unlock"),
                    onLevelItemClick = mOnLevelItemClick
                });
            }
            UpdateCourseProgress();
            target.SetValue(mLevels);
        }

        /// <summary>
        /// The next lesson of the level (the first by order not learned) becomes the current one;
        /// then the handler gets notice 2088.
        /// </summary>
        private void GetNextLesson(ref INotice target)
        {
            int level = "GetNextLesson".GetVar(mChooseLevel);
            NoticeDelegate onGot = "GetNextLesson".GetVar<NoticeDelegate>(null);
            "GetNextLesson".ReleaseVars();
            List<JSONObject> lessons = GetLessonRows(level);
            JSONObject next = lessons.Find(row => !Learned.Contains(row.GetIntValue("id"))) ?? lessons[lessons.Count - 1];
            Missions.CurrentLessonID = next.GetIntValue("id");
            if (onGot != null)
                NoticeManagerExtensions.AddNotice(NOTICE_NEXT_LESSON, onGot);
            NoticeManagerExtensions.Dispatch(NOTICE_NEXT_LESSON);
        }

        private void UpdateCourseProgress(ref INotice target)
        {
            UpdateCourseProgress();
        }

        /// <summary>
        /// Counts each level's lessons and the ones learned.
        /// </summary>
        private void UpdateCourseProgress()
        {
            for (int i = 0; mLevels != null && i < mLevels.Count; i++)
            {
                var level = (LessonViewItemData)mLevels[i];
                List<JSONObject> lessons = GetLessonRows(level.level);
                level.levelLessonAllNum2 = lessons.Count;
                level.levelLessonNum2 = lessons.FindAll(row => Learned.Contains(row.GetIntValue("id"))).Count;
            }
        }

        /// <summary>
        /// The chosen level's lessons with the player's progress: learned ones completed and unlocked;
        /// the very first lesson of a player who learned none is the beginner's.
        /// </summary>
        private void GetLessonListByLevel(ref IValueHolder<List<IItemData>> target)
        {
            var items = new List<IItemData>();
            foreach (var row in GetLessonRows(mChooseLevel))
            {
                int id = row.GetIntValue("id");
                int progress = Learned.Contains(id) ? LessonViewItemData.LESSON_PROGRESS_COMPLETED
                    : Learned.Count == 0 && mChooseLevel == 1 && items.Count == 0 ? LessonViewItemData.LESSON_PROGRESS_BEGINNER
                    : LessonViewItemData.LESSON_PROGRESS_HAVENT_STUDY;
                items.Add(new LessonViewItemData
                {
                    dataIndex = items.Count,
                    lessonID = id,
                    level = mChooseLevel,
                    sortID = row.GetIntValue("sort_id"),
                    lessonName = row.GetStringValue("lesson_name"),
                    lessonDecs = row.GetStringValue("lesson_desc"),
                    progress = progress,
                    IsUnlockLesson = row.GetBoolValue("is_unlock") || Learned.Contains(id)
                });
            }
            target.SetValue(items);
        }

        private void GetLessonLevelSettingConfig(ref IValueHolder<JSONObject> target)
        {
            target.SetValue(Missions.GetTabelModel(EnMissionCfg.LessonSetting).Source[0]);
        }

        /// <summary>
        /// A game was played: the current lesson, when one was chosen, is learned, and the player's
        /// data saved.
        /// </summary>
        private void SavePlayedData(ref IPlayedData target)
        {
            "SavePlayedData".ReleaseVars();
            if (Missions.CurrentLessonID != 0 && !Learned.Contains(Missions.CurrentLessonID))
                Learned.Add(Missions.CurrentLessonID);
            Singletons<PlayerLocalData>.Instance.Save();
        }

        /// <summary>
        /// The main screen's top bar shows with the main screen and hides with the other pages.
        /// </summary>
        private void ChangeTopicsWithUI(ref INotice target)
        {
            bool isVisible = "ChangeTopicsWithUI".GetVar(string.Empty) == "MainestPage";
            "ChangeTopicsWithUI".ReleaseVars();
            "SetTopicsVisible".Var(isVisible).VarEnd<INotice>("Notice", null);
        }

        /// <summary>
        /// The lessons of the level in their order.
        /// </summary>
        private List<JSONObject> GetLessonRows(int level)
        {
            JSONObject table = Missions.GetTabelModel(EnMissionCfg.Lessons).Source;
            var rows = new List<JSONObject>();
            for (int i = 0; i < table.Count; i++)
                if (table[i].GetIntValue("level") == level)
                    rows.Add(table[i]);
            rows.Sort((a, b) => a.GetIntValue("sort_id").CompareTo(b.GetIntValue("sort_id")));
            return rows;
        }
    }
}
