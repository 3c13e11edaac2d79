/*
 * Waits for a file at FileDir to appear on disk, then advances the given queue and passes the
 * loader to OnFinish. If TotalTime runs out first, an alert is shown, and the same finish step
 * runs from the alert's callback.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using System;

namespace Jalnera.Framework.Loaders
{
    public class FileWriteFinishChecker
    {
        public string FileDir { get; set; }
        public AssetsLoader ResLoader{ get; private set; }
        public IQueueExecuter Executer { get; private set; }
        public Action<AssetsLoader> OnFinish { get; private set; }
        public float CheckTime { get; set; } = 1;
        public float TotalTime { get; set; } = 15;
        private float mTimeLeft = 1;
        public void StartCheck(IQueueExecuter queueExecuter, AssetsLoader loader, Action<AssetsLoader> onFinish)
        {
            Executer = queueExecuter;
            ResLoader = loader;
            OnFinish = onFinish;
            mTimeLeft = TotalTime;
            // Polls every CheckTime seconds until the file exists, then advances the queue and calls
            // OnFinish.
            OnTimer();
        }

        private void OnTimer()
        {
            if (System.IO.File.Exists(FileDir))
            {
                CheckFinish();
                return; 
            }
            // With the defaults of 15 and 1, checks run at 0, 1, and so on up to 14 seconds; after
            // the fifteenth miss mTimeLeft reaches 0 and the alert opens.
            mTimeLeft -= CheckTime;
            if (mTimeLeft <= 0)
            {
                UIUtils.OpenAlert("提示", "资源更新失败", s =>
                {
                    CheckFinish();
                });
            }
            else
            {
                UIUtils.TimerCount(CheckTime, OnTimer);
            }
        }

        private void CheckFinish()
        {
            // The fields are cleared after the callback, so StartCheck must be called again before
            // the checker is reused.
            Executer.QueueNext();
            OnFinish?.Invoke(ResLoader);
            OnFinish = null;
            Executer = null;
            ResLoader = null;
        }
    }
}
