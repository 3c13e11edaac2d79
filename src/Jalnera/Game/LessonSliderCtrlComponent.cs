/*
 * Drives two slide lists whose cells animate in and out one after another: a level list whose view
 * is set in the inspector, and a lessons list that is cloned from a template each time lessons are
 * shown and destroyed again by RevertLessonList. For each list, the Init...Data method copies the
 * caller's items into an ISlideData array, builds five cells from prefabs, hands them to a
 * SlideView1 and then plays an enter sequence. Each enter or exit sequence animates one cell, then
 * starts a new FramesTimer whose callback advances a shared index (levelIndex or lessonsIndex) and
 * animates the next cell. When the index reaches the cell count it wraps to 0. The owning page
 * sets OnExitFinish before calling an exit method, and that callback is scheduled once the last
 * cell has left. m_SliderMask is shown while an exit runs and hidden at the end of every sequence.
 */
using System;
using System.Collections.Generic;
using Jalnera.Applications.UI;
using Jalnera.Framework;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    [Serializable]
    public class LessonSliderCtrlComponent : MonoBehaviour, Jalnera.Framework.Interfaces.IDispose
    {
        [SerializeField] Image m_SliderMask;
        [SerializeField] LessonItemUnit m_LevelSlideUnit;
        [SerializeField] LessonItemUnit m_LessonsSlideUnit;
        /// <summary>
        /// Template only: InitLessonsData clones it into m_LessonsListView, so each lessons list
        /// starts as a copy of this object's current state.
        /// </summary>
        [SerializeField] SlideView1 m_LessonsListTempView; //要有矩形遮罩
        /// <summary>
        /// Null until the first InitLessonsData. The object it points to is destroyed by
        /// RevertLessonList, so LessonsListView is usable only from InitLessonsData until the end
        /// of the frame in which RevertLessonList runs.
        /// </summary>
        SlideView1 m_LessonsListView;   //要有矩形遮罩
        GameObject m_LessonsListObj;
        [SerializeField] LessonsItemRender m_LessonsItemRender;
        [SerializeField] int m_lessonsCount = 5;
        List<IItemData> mChangeLessonsDataList;
        ISlideUnit[] m_LessonsItems;
        ISlideData[] m_LessonsDataList;
        /// <summary>
        /// Index of the lessons cell the current enter or exit sequence is on. Both sequences share
        /// it, and each resets it to 0 when it ends.
        /// </summary>
        int lessonsIndex;
        /// <summary>
        /// Replaced by a new timer on every step, so only the most recent lessons timer is held
        /// here and reclaimed in OnDestroy.
        /// </summary>
        FramesTimer mLessonsTimer;

        [SerializeField] SlideView1 m_LevelListView;   //要有矩形遮罩
        [SerializeField] LessonLevelItemRender m_LevelItemRender;
        [SerializeField] int m_levelCount = 5;
        List<IItemData> mChangeLevelDataList;
        ISlideUnit[] m_LevelItems;
        ISlideData[] m_levelDataList;
        /// <summary>
        /// Level-list counterpart of lessonsIndex, shared by EnterList and ExitList.
        /// </summary>
        int levelIndex;
        FramesTimer mLevelTimer;
        /// <summary>
        /// Runs after a level or lessons exit sequence finishes. LessonsPage assigns it just before
        /// ExitList and clears it again before rebuilding the lessons list.
        /// </summary>
        public Action OnExitFinish;
        /// <summary>
        /// Set by InitLessonsData and invoked when the last lessons cell has entered, before the
        /// mask is hidden.
        /// </summary>
        Action lessonFinishPlayed;
        private void OnDestroy()
        {
            // Cleans both cell arrays and returns the latest timer of each list before dropping
            // the serialized references.
            m_LevelItems.Clean();
            m_LevelItems = null;
            m_LessonsItems.Clean();
            m_LessonsItems = null;

            Utils.Reclaim(mLevelTimer);
            Utils.Reclaim(mLessonsTimer);
            m_LevelSlideUnit = null;
            m_LessonsSlideUnit = null;
            m_SliderMask = null;
            m_LessonsListTempView = null;
            m_LessonsListView = null;
            m_LevelListView = null;
            OnExitFinish = null;
            GameObject.Destroy(this);
        }

        /// <summary>
        /// Stores the caller's list reference and mirrors it into m_levelDataList. Each element is
        /// cast with as, so an item that is not an ISlideData leaves a null slot. Items 0, 1 and 2
        /// are marked as unlocked levels: with seven levels, only the first three start unlocked.
        /// This requires those items to be LessonViewItemData. The slider is then built and the
        /// enter sequence starts at once.
        /// </summary>
        public void InitLevelData(ref List<IItemData> _mChangeLevelDataList)
        {
            levelIndex = 0;
            mChangeLevelDataList = _mChangeLevelDataList;
            int count = mChangeLevelDataList.Count;
            m_levelDataList = new ISlideData[count];

            for (int i = 0; i < count; i++)
            {
                m_levelDataList[i] = mChangeLevelDataList[i] as ISlideData;
                if(i<=2)
                {
                    ((m_levelDataList[i] as LessonViewItemData)).isLevelUnlock = true;
                }
            }
            InitLevelSlider();
            EnterList();
        }
        public void InitLessonsData(ref List<IItemData> _mChangeLessonsDataList,Action played)
        {
            //实例Lessons列表
            m_LessonsListView = GameObject.Instantiate(m_LessonsListTempView);
            m_LessonsListObj = m_LessonsListView.gameObject;
            m_LessonsListObj.transform.SetParent (transform);
            m_LessonsListObj.transform.localScale = Vector3.one;
            (m_LessonsListObj.transform as RectTransform).anchoredPosition = new Vector2(1.3f, -29);
            //解决设置父节点，层级的问题
            m_LessonsListObj.transform.SetSiblingIndex (8);

            lessonsIndex = 0;
            mChangeLessonsDataList = _mChangeLessonsDataList;
            int count = mChangeLessonsDataList.Count;
            m_LessonsDataList = new ISlideData[count];

            for (int i = 0; i < count; i++)
            {
                m_LessonsDataList[i] = mChangeLessonsDataList[i] as ISlideData;
            }
            lessonFinishPlayed = played;
            InitLessonsSlider();
            LessonsEnterList();
        }

        void InitLevelSlider()
        {
            // Exactly five cells are built, whatever the data size or m_levelCount.
            // CreateLevelItem reads data entries 0 to 4, so the level list needs at least five
            // items. onUnitChange is subscribed before InitSlider, so updates the slider raises
            // from InitSlider onward are already handled.
            m_LevelItems = new ISlideUnit[5];
            for (int i = 0; i < 5; i++)
            {
                CreateLevelItem(i);
            }
            m_LevelListView.onUnitChange += OnLevelChangeData;
            m_LevelListView.InitSlider(ref m_LevelItems, m_levelDataList);
        }
        void InitLessonsSlider()
        {
            // Same five-cell layout as the level slider. The handler is added to the freshly
            // cloned view, so each clone gets its own single subscription.
            m_LessonsItems = new ISlideUnit[5];
            for (int i = 0; i < 5; i++)
            {
                CreateLessonsItem(i);
            }
            m_LessonsListView.onUnitChange += OnLessonsChangeData;
            m_LessonsListView.InitSlider(ref m_LessonsItems, m_LessonsDataList);
        }

        void CreateLevelItem(int index)
        {
            // When no level cell prefab is assigned, the slot at index is left null.
            if (m_LevelSlideUnit != null)
            {
                LessonItemUnit cell = GameObject.Instantiate(m_LevelSlideUnit);
                cell.Init();
                cell.name = index.ToString();
                LessonLevelItemRender render = GameObject.Instantiate(m_LevelItemRender);
                render.transform.SetParent(cell.transform);
                // Draws the initial content. The render is also stored as cell.child, which
                // OnLevelChangeData and the enter/exit sequences use later.
                render.UpdateContent(m_levelDataList[index] as IItemData);
                cell.child = render;
                m_LevelItems[index] = cell;
            }
        }
        void CreateLessonsItem(int index)
        {
            LessonItemUnit cell = GameObject.Instantiate(m_LessonsSlideUnit);
              cell.Init();
              cell.name = index.ToString();
              LessonsItemRender render = GameObject.Instantiate(m_LessonsItemRender);
              render.transform.SetParent(cell.transform);
              render.UpdateContent(m_LessonsDataList[index] as IItemData);
              cell.child = render;
              m_LessonsItems[index] = cell;
        }
        /// <summary>
        /// Called by the level slider when a cell is bound to another data item; it redraws the
        /// cell's child render with that item.
        /// </summary>
        void OnLevelChangeData(ISlideUnit unit, ISlideData data)
        {
            var slideUnit = unit as LessonItemUnit;
            var slideData = data as IItemData;
            if (slideUnit != null && data != null)
            {
                slideUnit.child.UpdateContent(slideData);
            }
        }
        /// <summary>
        /// Lessons-list counterpart of OnLevelChangeData.
        /// </summary>
        void OnLessonsChangeData(ISlideUnit unit, ISlideData data)
        {
            var slideUnit = unit as LessonItemUnit;
            var slideData = data as IItemData;
            if (slideUnit != null && data != null)
            {
                slideUnit.child.UpdateContent(slideData);
            }
        }
        /// <summary>
        /// Starts the level enter sequence at levelIndex, wrapping an out-of-range index to 0. With
        /// five cells, cells 0 to 4 enter in turn, each one timer after the previous, and
        /// EnterFinish ends the chain after the fifth.
        /// </summary>
        public void EnterList()
        {
            if (levelIndex >= m_LevelItems.Length)
            {
                levelIndex = 0;
            }
            (m_LevelItems[levelIndex] as LessonItemUnit).child.ItemViewProcess.EnterView();
            mLevelTimer = new FramesTimer(0.1f, 1);
            mLevelTimer.Start(EnterFinish);
        }
        void EnterFinish()
        {
            // When levelIndex reaches the cell count (5), the mask is hidden and the index reset,
            // so the next sequence starts from the first cell.
            levelIndex += 1;
            if (levelIndex >= m_LevelItems.Length)
            {
                m_SliderMask.Visible(false);
                levelIndex = 0;
                return;
            }
            (m_LevelItems[levelIndex] as LessonItemUnit).child.ItemViewProcess.EnterView();
            mLevelTimer = new FramesTimer(0.1f, 1);
            mLevelTimer.Start(EnterFinish);
        }
        public void ExitList()
        {
            if (levelIndex >= m_LevelItems.Length)
            {
                levelIndex = 0;
            }
            // The mask is shown before the first cell leaves and stays up until ExitFinish reaches
            // the last cell.
            m_SliderMask.Visible(true);
            (m_LevelItems[levelIndex] as LessonItemUnit).child.ItemViewProcess.ExitView();
            mLevelTimer = new FramesTimer(0.1f, 1);
            mLevelTimer.Start(ExitFinish);
        }
        void ExitFinish()
        {
            levelIndex += 1;
            if (levelIndex >= m_LevelItems.Length)
            {
                m_SliderMask.Visible(false);
                levelIndex = 0;

                // Waits on a 0.2 timer, twice the 0.1 used between cells, before OnExitFinish
                // runs. The delegate value is read when Start is called, so reassigning
                // OnExitFinish afterwards does not change what this timer runs.
                mLevelTimer = new FramesTimer(0.2f, 1);
                mLevelTimer.Start(OnExitFinish);
                return;
            }
            (m_LevelItems[levelIndex] as LessonItemUnit).child.ItemViewProcess.ExitView();
            mLevelTimer = new FramesTimer(0.1f, 1);
            mLevelTimer.Start(ExitFinish);
        }

        #region Lessons
        /// <summary>
        /// Lessons counterpart of EnterList, chaining through LessonsEnterFinish.
        /// </summary>
        public void LessonsEnterList()
        {
            if (lessonsIndex >= m_LessonsItems.Length)
            {
                lessonsIndex = 0;
            }
            (m_LessonsItems[lessonsIndex] as LessonItemUnit).child.ItemViewProcess.EnterView();
            mLessonsTimer = new FramesTimer(0.1f, 1);
            mLessonsTimer.Start(LessonsEnterFinish);
        }
        void LessonsEnterFinish()
        {
            lessonsIndex += 1;
            if (lessonsIndex >= m_LessonsItems.Length)
            {
                // The callback from InitLessonsData runs before the mask is hidden. LessonsPage
                // uses it to re-enable its back-to-level button.
                lessonFinishPlayed?.Invoke();
                m_SliderMask.Visible(false);
                lessonsIndex = 0;
                return;
            }
            (m_LessonsItems[lessonsIndex] as LessonItemUnit).child.ItemViewProcess.EnterView();
            mLessonsTimer = new FramesTimer(0.1f, 1);
            mLessonsTimer.Start(LessonsEnterFinish);
        }
        public void LessonsExitList()
        {
            if (lessonsIndex >= m_LessonsItems.Length)
            {
                lessonsIndex = 0;
            }
            // As in ExitList, the mask covers the lessons list for the whole exit.
            m_SliderMask.Visible(true);
            (m_LessonsItems[lessonsIndex] as LessonItemUnit).child.ItemViewProcess.ExitView();
            mLessonsTimer = new FramesTimer(0.1f, 1);
            mLessonsTimer.Start(LessonsExitFinish);
        }
        void LessonsExitFinish()
        {
            lessonsIndex += 1;
            if (lessonsIndex >= m_LessonsItems.Length)
            {
                m_SliderMask.Visible(false);
                lessonsIndex = 0;

                mLessonsTimer = new FramesTimer(0.2f, 1);
                // Uses the same OnExitFinish as the level exit, so whichever callback is assigned
                // when the last lessons cell leaves is the one scheduled.
                mLessonsTimer.Start(OnExitFinish);
                return;
            }
            (m_LessonsItems[lessonsIndex] as LessonItemUnit).child.ItemViewProcess.ExitView();
            mLessonsTimer = new FramesTimer(0.1f, 1);
            mLessonsTimer.Start(LessonsExitFinish);
        }
        // LessonsPage调用这个接口
        public void RevertLessonList()
        {
            // Tears down the current lessons clone: it drops the data array, destroys every child
            // of the view's transform and then the clone itself. Object.Destroy is deferred to the
            // end of the frame, so the child indices stay valid during the loop. The caller can
            // also still reach LessonsListView in the same frame. m_LessonsItems is not rebuilt
            // here; InitLessonsData makes new cells.
            m_LessonsDataList.Clean();
            m_LessonsDataList = null;
            int count = m_LessonsListView.transform.childCount;
            for (int i = 0 ; i < count; i++)
            {
                GameObject.Destroy(m_LessonsListView.transform.GetChild(i).gameObject);
            }
            GameObject.Destroy(m_LessonsListObj);
        }
        #endregion

        public void ReInitLessonList()
        {
            // Replays the lessons enter sequence on the existing cells without reloading data.
            LessonsEnterList();
        }

        public void ResetLevelList()
        {
            // Reactivates the first child transform of every level cell. LessonsPage calls this
            // when returning to the level list.
            int count = m_LevelItems.Length;
            for (int i = 0; i < count; i++)
            {
                (m_LevelItems[i] as LessonItemUnit).transform.GetChild(0).gameObject.SetActive(true);
            }
        }

        public SlideView1 LevelListView { get { return m_LevelListView; } }
        public SlideView1 LessonsListView { get { return m_LessonsListView; } }

        public void Dispose()
        {
            // Releases only the level data list reference; cells, timers and the lessons view are
            // left to OnDestroy.
            mChangeLevelDataList = null;
        }
    }
}
