/*
 * Wraps an AssetDef as a queue entry of size one. Commit does nothing, so the queue moves on only
 * when QueueNext is called, which passes this entry to OnNextUnit. Dispose runs once: it drops the
 * asset and all three queue callbacks, and any later call returns at once.
 */
using Jalnera.Applications.Data;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Framework.Loaders
{
    /// <summary>
    /// 只有SimpleLoader加载器套件支持的对象
    /// </summary>
    public class SimpleLoaderAssetExecuter : IQueueExecuter
    {
        public SimpleLoaderAssetExecuter(AssetDef def)
        {
            Asset = def;
        }

        public AssetDef Asset { get; private set; }

        //是否已释放
        private bool mIsDispose;

        //释放
        public virtual void Dispose()
        {
            if (mIsDispose == true)
            {
                return;
            }
            Asset = null;
            mIsDispose = true;
            OnNextUnit = null;
            OnUnitExecuted = null;
            OnUnitCompleted = null;
        }

        public virtual void Commit()
        {
        }

        public void QueueNext()
        {
            OnNextUnit?.Invoke(this);
        }

        #region IQueueExecuter
        public int QueueSize => 1;
        public MethodElement MethodUnit { get; set; }
        public QueueNextUnit OnNextUnit { get; set; }
        public QueueUnitCompleted OnUnitCompleted { get; set; }
        public QueueUnitExecuted OnUnitExecuted { get; set; }
        public System.Action ActionUnit { get; set; }
        #endregion
    }
}
