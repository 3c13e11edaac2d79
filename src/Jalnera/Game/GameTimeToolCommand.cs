/*
 * Counts play time frame by frame in a coroutine while timing is on, and runs a lock check through
 * GameUpdater while it is off. The check is added on login success and when an end of timing is
 * committed, and it is removed when the timer starts. The stop-timeline notice pauses or resumes
 * the timer without touching the lock check. Execute also converts between DateTime and an int
 * stamp of seconds counted from 1970-01-01 08:00.
 */
using System.Collections;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using System;

namespace Jalnera.Game
{
    public class GameTimeToolCommand : Command
    {
        // Name
        public override int Name            { get { return CommandName.GameTimeTool; } }

        // Sub commands..
        public const int SUB_GET_TIMESTAMP = 0;
        public const int SUB_START_GAMETIMER = 1;
        public const int SUB_END_GAMETIMER = 2;
        public const int SUB_GET_TIME_FROM_TIMESTAMP = 3;
        public const int SUB_GET_USE_TIME_IN_PURSE = 4;

        // Visit fields
        [SerializeField]
        private float m_UsedTime;                   // 游戏使用时间

        [SerializeField]
        private bool m_IsTimer;                     // 是否是计时模式

        [SerializeField]
        private float m_ResidueTime;                // 未计入到使用时间... 并且立刻提交到切换... 禁用
        [SerializeField]
        private bool m_isResidueTimeStarted;        // 是否开始计数游戏时间了

        /// <summary>
        /// Holds the last frame's delta between coroutine steps.
        /// </summary>
        private float mTimeDelta;
        /// <summary>
        /// Seconds since the lock check last reset this counter; see CheckClientLock.
        /// </summary>
        private float mTimeCount;
        private ProfileProxy mProfile;
        private Coroutine mGameTimer;

        public override void InitCommand(IController controller)
        {
            base.InitCommand(controller);

            // Both handlers stay registered until Purge.
            mNoticeManager.Register(Consts.N_START_LOGIN, OnLoginSuccess);
            mNoticeManager.Register(Consts.N_STOP_TIMELINE, OnStopTimeline);
        }

        protected override void Purge()
        {
            base.Purge();

            // If InitCommand never ran, nothing was registered, so there is nothing to unregister.
            if (mNoticeManager == null)
            {
                return;
            }

            mNoticeManager.Unregister(Consts.N_START_LOGIN, OnLoginSuccess);
            mNoticeManager.Unregister(Consts.N_STOP_TIMELINE, OnStopTimeline);
            Singletons<GameUpdater>.Instance.Remove(CheckClientLock);
            mProfile = null;
        }

        /// <summary>
        /// {@see Consts.N_STOP_TIMELINE}
        /// </summary>
        /// <param name="param"></param>
        private void OnStopTimeline(ref INotice param)
        {
            // The notice must be a CommonValueNotice<bool>; any other type leaves boolNot null.
            CommonValueNotice<bool> boolNot = param as CommonValueNotice<bool>;

            // A true value pauses the timer. A false value starts it again, in place of one that
            // is still running.
            m_IsTimer = !boolNot.Value;
            if (!boolNot.Value)
            {
                StartGameTimer();
            }
        }

        /// <summary>
        /// <see cref="Consts.N_START_LOGIN"/>
        /// </summary>
        /// <param name="param"></param>
        private void OnLoginSuccess(ref INotice param)
        {
            if (Singletons<GameUpdater>.Instance == null)
            {
                Debug.LogError("This is TWO");
            }
            // The lock check is added on every login success; Remove happens when the timer
            // starts or the command is purged.
            Singletons<GameUpdater>.Instance.Add(CheckClientLock);
        }

        private void GamingTimer(ref GameTimeNotice notice, bool isStart)
        {
            // Both flags follow isStart, so residue time is counted only between a start and an
            // end.
            m_IsTimer = isStart;
            m_isResidueTimeStarted = isStart;
            if (m_IsTimer)
            {                
                if (notice.isResetTime)
                {
                    ResetTime();
                }

                StartGameTimer();
                // The lock check stops while timing runs, and CommitResidueTime adds it back at
                // the end.
                Singletons<GameUpdater>.Instance.Remove(CheckClientLock);
            }
            else
            {
                // Used time is floored to two decimals before any reset. For example, 12.3456
                // becomes 1234.56, floors to 1234 and returns as 12.34.
                notice.usedTime = Mathf.Floor(m_UsedTime * 100) / 100;
                
                // clean used time
                if (notice.isResetTime)
                {
                    ResetTime();
                }

                CommitResidueTime();
            }

        }

        /// <summary>
        /// 提交游戏时间
        /// </summary>
        private void CommitResidueTime()
        {
            // When no profile proxy can be found, the residue is kept and the lock check is not
            // restored.
            CheckProfileEmpty();
            if (mProfile == null)
            {
                return;
            }
            // 清除...
            m_ResidueTime = 0;
            Singletons<GameUpdater>.Instance.Add(CheckClientLock);
        }

        public override void Execute(ICommandParam param)
        {
            base.Execute(param);

            GameTimeNotice timeNot = param as GameTimeNotice;
            switch (param.SubCommand)
            {
                case SUB_GET_TIMESTAMP:
                    timeNot.timeStamp = GetTimeStamp().ToString();
                    break;
                case SUB_START_GAMETIMER:
                    GamingTimer(ref timeNot, true);
                    break;
                case SUB_END_GAMETIMER:
                    GamingTimer(ref timeNot, false);
                    break;
                case SUB_GET_TIME_FROM_TIMESTAMP:
                    // int.Parse throws when the stamp is empty, not numeric, or outside the int
                    // range.
                    timeNot.datatime = GetDateTime(int.Parse(timeNot.timeStamp));
                    break;
                case SUB_GET_USE_TIME_IN_PURSE:
                    // for new quiz to use, last 4 days info displing
                    (param as CommonValueNotice<float>).Value = m_UsedTime;
                    break;
            }
        }

        //获取当前timestamp时间戳
        public int GetTimeStamp()
        {
            // DateTime.Now is local clock time, so the result is the seconds between local now and
            // 1970-01-01 08:00, with no zone conversion.
            DateTime dtNow = DateTime.Now;
            DateTime dtStart = new DateTime(1970, 1, 1, 8, 0, 0);
            // Convert.ToInt32 rounds to the nearest whole second and throws OverflowException once
            // the span passes int.MaxValue seconds.
            return Convert.ToInt32((dtNow - dtStart).TotalSeconds);//转换成整型
        }
        /// <summary>
        /// 根据时间戳得到时间(时间戳是什么时区计算出来的就应该在系统中还原为那个时区的时间，此处是东八区"8"，是相对GMT而言的！)
        /// </summary>
        /// <param name="timeStamp"></param>
        /// <returns></returns>
        private DateTime GetDateTime(int timeStamp)
        {
            DateTime dateTimeStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            // The L suffix makes the product a long, so at 10,000,000 ticks per second it cannot
            // overflow. A stamp of 60 gives 600,000,000 ticks, which is one minute.
            long lTime = timeStamp * 10000000L;
            TimeSpan toNow = new TimeSpan(lTime);
            return dateTimeStart.Add(toNow);
        }

        /// <summary>
        /// 开始计时
        /// </summary>
        public void StartGameTimer()
        {
            // A timer still running is stopped first, so time is counted once per frame.
            if (mGameTimer != null)
                StopCoroutine(mGameTimer);
            // The handle is kept so the next call can stop this coroutine.
            mGameTimer = StartCoroutine(GameTimer());
        }

        /// <summary>
        /// Game timer.
        /// </summary>
        public IEnumerator GameTimer()
        {
            // m_IsTimer is checked only before each wait. After it turns false, one more frame's
            // delta is still added before the loop exits.
            while (m_IsTimer)
            {
                yield return 0;
                mTimeDelta = Time.deltaTime;
                m_UsedTime += mTimeDelta;

                if (m_isResidueTimeStarted)
                {
                    m_ResidueTime += mTimeDelta;
                }
            }
        }

        private void CheckProfileEmpty()
        {
            if (mProfile == null)
            {
                mProfile = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile);
            }
        }

        private void CheckClientLock(int time)
        {
            // The time argument is not read; the check works from Time.deltaTime instead.
            if (m_IsTimer)
            {
                return;
            }

            CheckProfileEmpty();
            mTimeCount += Time.deltaTime;

            if (mProfile == null)
            {
                return;
            }

            // The counter resets once it passes one second, but only while the profile's
            // ResidueTime is not negative. Otherwise it keeps growing.
            if (mTimeCount > 1 && mProfile.ResidueTime >= 0)
            {
                mTimeCount = 0;
            }
        }

        public void ResetTime()
        {
            // Only used time is cleared here; residue time is cleared in CommitResidueTime.
            m_UsedTime = 0;
        }
    }
}
