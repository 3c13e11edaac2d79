/*
 * Holds the data for one level or lesson cell in the slider: progress codes, display text, level
 * navigation fields and colours. It also decides whether a lesson may be opened. ShouldLearn first
 * applies a lesson-ID cap read from the config returned by the GetLessonLevelSettingConfig emit,
 * then accepts beginner, current or unlocked lessons. The progress-based properties feed
 * ShouldDirectLearn and IsCurrentAndStuding.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class LessonViewItemData : ILessonViewItemData, IItemData, ISlideData
    {
        /// <summary>
        /// Values of progress: IsBeginnerLesson tests -1, HasReport tests 1, and IsInProgress
        /// accepts 1 or 2. Values 0 and 3 count as neither.
        /// </summary>
        public const int LESSON_PROGRESS_BEGINNER = -1;
        public const int LESSON_PROGRESS_HAVENT_STUDY = 0;
        public const int LESSON_PROGRESS_COMPLETED = 1;
        public const int LESSON_PROGRESS_STUDING = 2;
        public const int LESSON_PROGRESS_READING_LISTENING = 3;
        public int dataIndex;
        public int level;
        public int configID;	//数据索引id
        public int index;
        public int lessonID;
        public int sortID;
        public int isReview;
        public int gameType ;
        public int progress;
        public int wordType;
        public int finish; //单词掌握数
        public int finish_per;
        public int nextWord ;						//下一个词Id
        public string nextWordName ;				//下一个单词名字
        public string lessonName ;					//对应的 课程名字
        public string lessonDecs ;			//课时描述
        public string rank;
        public int levelIndex;
        public int levelLessonNum2;
        public int levelLessonAllNum2;
        public int isLevelOpened;
        public int selected;
        /*******UI*********/
        public int recommendMarkVisible;
        /*******添加为了实现Level层级导航****/
        public int titleType;
        public string levelTitle2; 
        public string levelDesc2; 
        public string levelTitleWrap;
        public string levelTitleWrapUp;
        public string levelTitleWrapDown;
        public string titleColorBit;          //颜色值存储为Hex值
        public string subTitleColorBit;       //颜色值存储为Hex值
        /// <summary>
        /// Set to true by LessonSliderCtrlComponent.InitLevelData for the first three items of the
        /// level list.
        /// </summary>
        public bool isLevelUnlock;          //判断level是否已经开启 

        public ClickLevelItem onLevelItemClick;


        public bool ShouldLearn()
        {
            // The config is fetched on every call. Its actived_max_lessons_woid_id caps the lesson
            // IDs before any other check: with a cap of 40, lesson 41 returns false even when
            // IsUnlockLesson is true. Lesson 40 returns true if it is a beginner, current or
            // unlocked lesson.
            var topicSettingConfig = IOCExtensions.Emit<JSONObject>("GetLessonLevelSettingConfig", null, "GetNetJSONNotice", "");
            int actived_max_lessons_woid_id = (int)topicSettingConfig["actived_max_lessons_woid_id"].i;
            bool isCurrentLesson = IsCurrentLesson();

            if (lessonID > actived_max_lessons_woid_id)
                return false;
            else if (IsBeginnerLesson || isCurrentLesson ||IsUnlockLesson)
                return true;
            return false;
        }

        public bool ShouldDirectLearn()
        {
            // True only for learnable lessons whose progress is 1 (completed) or 2 (studying).
            return ShouldLearn() && IsInProgress;
        }

        public string GetLessonName()
        {
            return lessonName;
        }
        public int GetLessonLevel()
        {
            return level;
        }

        public int GetLessonSortID()
        {
            return sortID;
        }

        public bool IsBeginnerLesson => this.progress == LESSON_PROGRESS_BEGINNER;

        public bool IsInProgress => HasReport || progress == LESSON_PROGRESS_STUDING;
        public bool HasReport => progress == LESSON_PROGRESS_COMPLETED;
        public bool IsCurrentLesson()
        {
            ProxyEnMissions missions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)DataProxyType.EnvelopMission);
            // this cannot be passed by ref inside a class, so a local copy of the reference is
            // passed instead.
            LessonViewItemData item = this;
            return LessonDataOperater.IsCurrentLesson(ref missions, ref item);
        } 

        public bool IsCurrentAndStuding()
        {
            return IsCurrentLesson() && IsInProgress;
        }

        /// <summary>
        /// 解锁该Lesson，可以点击并进入学习流程
        /// </summary>
        public bool IsUnlockLesson { get; set; }
        
    }
}
