/*
 * Downloads one resource with UnityWebRequest, reports the result to a responder and as a notice,
 * and serves as a one-item queue entry. Reinit sets LoaderType and the URL, and GLoader.Reinit
 * then builds a matching request through InitRequester. Load or Commit starts the StartLoad
 * coroutine, which sends the request, waits for it, and hands the outcome to CheckLoadedResult.
 * That method fails at once on a network or HTTP error, succeeds on a 200 with a download handler,
 * and otherwise rebuilds the request and tries again up to retryMax times. Both outcomes go
 * through NotifyLoaderCompleteListener. Dispose returns the loader to the pool when it can, and
 * Clear drops the request, responder, results and queue callbacks.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using UnityEngine.Networking;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;

namespace Jalnera.Framework.Loaders
{
    //资源下载
    public class AssetsLoader : GLoader, IQueueExecuter
    {
        /// <summary>
        /// Picks both the request that InitRequester builds and how RequesterLoaded reads the
        /// result; NONE takes the default branch in both.
        /// </summary>
        public enum AssetsLoaderType
        {
            ASSET_BUNDLE,
            AUDIO_CLIP,
            TEXTURE,
            TEXT,
            NONE
        }

        /// <summary>
        /// Static, so it applies to every loader. RetryCount is raised before the comparison: with
        /// 5, results one to four of the retry path each resend, and the fifth fails, so a resource
        /// gets at most five requests.
        /// </summary>
        public static int retryMax = 5;

        //这个资源是否来自本地目录
        public bool IsFromFile { get; set; }
        public Action ActionUnit { get; set; }
        public MethodElement MethodUnit { get; set; }
        //加载错误日志
        public string LoadError { get; set; }
        //资源名
        public string ABLoadName { get; set; }
        //资源版本号
        public string AssetsVersion { get; set; }
        //资源类型
        public AssetsLoaderType LoaderType { get; set; }
        //资源
        public AssetBundle Assets { get; private set; }
        /// <summary>
        /// Counts consecutive non-error results that were not a usable 200, and is reset to 0
        /// whenever a load ends.
        /// </summary>
        protected int RetryCount { get; set; }

        /// <summary>
        /// Set when a request is sent and cleared only by Clear and ResetLoader. Load treats it as
        /// the busy flag, and IsDone and Progress read it.
        /// </summary>
        private AsyncOperation mAsyncOperation;
        /// <summary>
        /// Owned by the loader: a replaced responder goes back to the pool, and Clear disposes or
        /// reverts it.
        /// </summary>
        private AssetsLoaderResponder mResponder;
        private AudioType mAudioType;
        private MethodUpdater mReloadAginChecker;
        //是否已释放
        private bool mIsDispose;

        public bool CheckNetNotRechable { get; set; }

        //重新初始化加载器
        public virtual void Reinit(string url, AssetsLoaderType type = AssetsLoaderType.ASSET_BUNDLE,
            AudioType audioType = AudioType.UNKNOWN)
        {
            // Resetting the flag lets a loader taken from the pool be disposed again.
            mIsDispose = false;
            LoaderType = type;
            mAudioType = audioType;
            // Must come last: base.Reinit calls InitRequester, which reads LoaderType and
            // mAudioType.
            base.Reinit(url);
        }

        //创建AudioClip请求器
        void CreateAudioClipRequester()
        {
            // mAudioType from Reinit tells Unity how to decode the clip.
            mRequester = UnityWebRequestMultimedia.GetAudioClip(mUrl, mAudioType);
        }

        //创建Texture请求器
        void CreateTextureRequester()
        {
            mRequester = UnityWebRequestTexture.GetTexture(mUrl);
        }

        //初始化请求器
        protected override void InitRequester()
        {
            // With no URL, mRequester is left as it was; after Clear it stays null, so Load
            // returns early.
            if (string.IsNullOrEmpty(mUrl))
            {
                return;
            }

            switch (LoaderType)
            {
                //bundle
                case AssetsLoaderType.ASSET_BUNDLE:
                    mRequester = UnityWebRequestAssetBundle.GetAssetBundle(mUrl);
                    break;
                //audio
                case AssetsLoaderType.AUDIO_CLIP:
                    CreateAudioClipRequester();
                    break;
                //texture
                case AssetsLoaderType.TEXTURE:
                    CreateTextureRequester();
                    break;
                //text(or直接保存file)
                case AssetsLoaderType.TEXT:
                    // TEXT builds no request and keeps whatever mRequester already holds.
                    break;
                default:
                    // A plain GET whose buffer handler lets RequesterLoaded copy the bytes into
                    // mResultData.
                    mRequester = new UnityWebRequest(mUrl) { downloadHandler = new DownloadHandlerBuffer() };
                    break;
            }
        }

        //释放
        public override void Dispose()
        {
            // If the loader was already disposed, or the pool's CheckAndRevert returns true, only
            // the flag is set. Otherwise GLoader.Revert disposes the request and stops the
            // coroutine.
            if (mIsDispose || Pooling<AssetsLoader>.CheckAndRevert(this))
            {
                mIsDispose = true;
            }
            else
            {
                base.Dispose();
                mIsDispose = true;
            }
        }

        //清空数据
        protected override void Clear()
        {
            // base.Clear sets mRequester to null, so Load does nothing until Reinit builds a new
            // request.
            base.Clear();
            Utils.SetUpdater(mReloadAginChecker, false);
            SetResponderNull();
            IsFromFile = false;
            AssetsVersion = string.Empty;
            // Clearing these detaches the loader from any queue it was in.
            OnNextUnit = null;
            OnUnitExecuted = null;
            OnUnitCompleted = null;
            Assets = null;
            mAsyncOperation = null;
            mResultData = null;
        }

        //下载资源
        public void Load(string urlValue = "", AssetsLoaderResponder responder = null)
        {
            if (mRequester == null)
            {
                return;
            }

            // Passing null keeps the current responder; SetResponder then finds the same instance
            // and changes nothing.
            if (responder == null)
            {
                responder = mResponder;
            }

            SetResponder(ref responder);

            //loader是否被占用
            if ((mAsyncOperation == null))
            {
                // A different, non-empty URL replaces the request; an empty or equal one reuses
                // it. Example: with Url "a", Load("b") disposes the request and builds a new one
                // for "b".
                if (StringExtensions.IsNullOrEmpty(urlValue) == false && Url != urlValue)
                {
                    Url = urlValue;
                    mRequester.Dispose();
                    InitRequester();
                }
                mCurrentCoroutine = mCoroutine.NormalCoroutine(StartLoad());
            }
            else
            {
                Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, TesterAssets.LOG9, ABLoadName);
            }
        }

        //直接提交加载
        public void Load(AssetsLoaderResponder responder = null)
        {
            Load(string.Empty, responder);
        }

        /// <summary>
        /// A different responder, including null, sends the current one back to the pool before
        /// replacing it. The same instance is kept as it is.
        /// </summary>
        void SetResponder(ref AssetsLoaderResponder responder)
        {
            if (mResponder != null)
            {
                if (mResponder.Equals(responder) == false)
                {
                    if (mResponder != null)
                    {
                        Pooling<AssetsLoaderResponder>.To(mResponder);
                    }
                    mResponder = responder;
                }
            }
            else
            {
                mResponder = responder;
            }
        }

        /// <summary>
        /// If the pool does not take the responder back, Dispose empties its callbacks; in either
        /// case the field is dropped.
        /// </summary>
        void SetResponderNull()
        {
            if (mResponder != null)
            {
                if (Pooling<AssetsLoaderResponder>.CheckAndRevert(mResponder) == false)
                {
                    mResponder.Dispose();
                }
                mResponder = null;
            }
        }

        //设置异步加载
        void SetAsyncOperation()
        {
            // StartLoad waits on the returned operation, and IsDone and Progress report it.
            mAsyncOperation = mRequester.SendWebRequest();
        }

        //是否发生了网络错误
        bool IsRequesterError()
        {
            // isHttpError is set only for response codes of 400 and above. A 404 fails at once,
            // while a 204 or a redirect code goes to the retry branch.
            return mRequester.isNetworkError || mRequester.isHttpError;
        }

        //检测加载结果
        void CheckLoadedResult()
        {
            // The coroutine that called this is ending; a retry stores its own new coroutine.
            mCurrentCoroutine = null;
            //真正加载完或发生参数配置错误
            if (IsRequesterError())
            {
                LoadFailed();
            }
            else
                if (mRequester.downloadHandler != null && mRequester.responseCode == HTTP_REQUEST_STATU_200)
            {
                Loaded();
            }
            else
            {
                RetryCount++;

                // With retryMax 5, the fifth non-200 result makes RetryCount 5 and ends in
                // LoadFailed.
                if (RetryCount >= retryMax)
                {
                    Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, TesterAssets.LOG10, mUrl);
                    LoadFailed();
                }
                else
                {
                    // A sent request cannot be sent again, so the retry gets a new one.
                    ResetLoader();
                    mCurrentCoroutine = mCoroutine.NormalCoroutine(StartLoad());
                }
            }
        }

        //开始加载
        IEnumerator StartLoad()
        {
            // With no request, it waits one frame and then only advances the queue.
            if (mRequester != null)
            {
                SetAsyncOperation();
                yield return mAsyncOperation;
                CheckLoadedResult();
            }
            else
            {
                yield return 0;
            }

            // Runs after every pass, including one that has just started a retry coroutine.
            QueueNext();
        }

        //暂停加载
        public void StopLoad()
        {
            // The loader needs Reinit before it can load again.
            Clear();
        }

        //发布请求错误通知
        void SendLoaderNotice(int noticeName)
        {
            // The notice goes back to the pool as soon as SendNotice returns, so it is only valid
            // while it is being delivered.
            AssetsLoaderNotice notice = Pooling<AssetsLoaderNotice>.From();
            notice.Reinit(noticeName, this);
            SendNotice(notice);
            Pooling<AssetsLoaderNotice>.To(notice);
        }

        //下载失败
        protected virtual void LoadFailed()
        {
            LoadError = mRequester.error;
            Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, TesterAssets.LOG14, LoadError, mRequester.responseCode.ToString(), mRequester.url);
            Singletons<Tester>.Instance.Log(Singletons<TesterAssets>.Instance, TesterAssets.LOG18, mRequester.url);
            NotifyLoaderCompleteListener(false);
        }

        //重新加载资源
        public void LoadAgin()
        {
            // Rebuilds the request from mUrl and starts it without the busy check;
            // SetAsyncOperation then replaces mAsyncOperation.
            Debug.Log("load agin");
            mRequester?.Dispose();
            InitRequester();
            mCurrentCoroutine = mCoroutine.NormalCoroutine(StartLoad());
        }

        //下载完成
        protected virtual void Loaded()
        {
            // The result is stored before Successed runs, so the callback can read Assets or
            // DonwloadData.
            RequesterLoaded();
            NotifyLoaderCompleteListener(true);
        }

        /// <summary>
        /// 处理加载的数据
        /// </summary>
        private void RequesterLoaded()
        {
            switch (LoaderType)
            {
                //bundle
                case AssetsLoaderType.ASSET_BUNDLE:
                    Assets = DownloadHandlerAssetBundle.GetContent(mRequester);
                    Singletons<TesterAssets>.Instance.LogAfterLoaded(TesterAssets.LOG11, Assets, mUrl);
                    break;
                //audio
                case AssetsLoaderType.AUDIO_CLIP:
                    // Audio, texture and text results are not copied out, so Assets and
                    // DonwloadData stay null for these types.
                    break;
                //texture
                case AssetsLoaderType.TEXTURE:
                    break;
                //text(or直接保存file)
                case AssetsLoaderType.TEXT:
                    break;
                default:
                    // For the default type the handler is the DownloadHandlerBuffer set in
                    // InitRequester.
                    DownloadHandlerBuffer handler = mRequester.downloadHandler as DownloadHandlerBuffer;
                    mResultData = handler.data;
                    break;
            }
        }

        private void NotifyLoaderCompleteListener(bool success)
        {
            // Reset here, so the next load starts counting retries from zero.
            RetryCount = 0;

            // Success and failure each send their own notice id.
            int responseNotice = success == true ? -1008 : -1009;
            SendLoaderNotice(responseNotice);

            if (success)
            {
                if (mResponder != null && mResponder.Successed != null)
                {
                    mResponder.Successed(this);
                }
            }
            else
            {
                // Results are dropped before Failed runs, so the callback sees null Assets and
                // DonwloadData.
                Assets = null;
                mResultData = null;
                if (mResponder != null && mResponder.Failed != null)
                {
                    mResponder.Failed(this);
                }
            }
        }

        //重置加载器
        internal void ResetLoader()
        {
            // Clearing the busy flag and taking the URL from the old request lets the next
            // StartLoad send a new request of the same type.
            mAsyncOperation = null;
            Url = mRequester.url;
            mRequester.Dispose();
            InitRequester();
        }

        //提交开始
        public virtual void Commit()
        {
            // Queue entry point; it reuses the current responder.
            Load(string.Empty, mResponder);
        }

        public void QueueNext()
        {
            OnNextUnit?.Invoke(this);
        }

        #region IQueueExecuter
        public int QueueSize => 1;
        public QueueNextUnit OnNextUnit { get; set; }
        public QueueUnitCompleted OnUnitCompleted { get; set; }
        public QueueUnitExecuted OnUnitExecuted { get; set; }
        #endregion

        /// <summary>
        /// Setting this goes through SetResponder, so a replaced responder is returned to the pool.
        /// </summary>
        public AssetsLoaderResponder Responder
        {
            get
            {
                return mResponder;
            }
            set
            {
                SetResponder(ref value);
            }
        }

        //是否已加载完成
        public bool IsDone
        {
            get
            {
                // False before anything is sent and after Clear or ResetLoader.
                return mAsyncOperation != null && mAsyncOperation.isDone;
            }
        }

        //加载进度
        public float Progress
        {
            get
            {
                if (mAsyncOperation != null)
                {
                    // This is the operation's progress; DownloadProgress reads the request's own
                    // download progress instead.
                    return mAsyncOperation.progress;
                }
                return 0;
            }
        }

        //加载进度
        public float DownloadProgress
        {
            get
            {
                if (mRequester != null)
                {
                    return mRequester.downloadProgress;
                }
                return 0;
            }
        }
    }
}
