/*
 * Base for the loaders: it keeps the URL, the UnityWebRequest, the downloaded bytes and the
 * coroutine that runs the request, and it forwards notices and commands to NoticeManager. Reinit
 * stores the URL, fetches NoticeManager and the coroutine component when they are missing, and
 * then calls the overridable InitRequester. Revert, which Dispose also reaches, disposes the
 * request, stops a running coroutine and drops every reference. A reverted loader therefore needs
 * Reinit before it can send anything.
 */
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Networking;

namespace Jalnera.Framework.Loaders
{
    public class GLoader : IPoolItem, INoticeSender, ICommandSender
    {
        public const int HTTP_REQUEST_STATU_200 = 200;
        public const int HTTP_REQUEST_STATU_403 = 403;
        protected static GameObject CoroutineOwner;

        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Null until a subclass fills mResultData.
        /// </summary>
        public byte[] DonwloadData { get { return mResultData; } }

        protected string mUrl;
        protected byte[] mResultData;
        protected UnityWebRequest mRequester;
        protected Coroutine mCurrentCoroutine;
        protected CoroutineComponent mCoroutine;
        private NoticeManager mNoticeManager;

        /// <summary>
        /// 初始化请求器
        /// </summary>
        protected virtual void InitRequester()
        {
            // The default request is a GET with no download handler, so no body is kept.
            mRequester = new UnityWebRequest(mUrl);
        }

        private void SetCoroutine()
        {
            if (mCoroutine == null)
            {
                // Revert sets mCoroutine to null, so the next Reinit fetches the component again.
                mCoroutine = ComponentSingletons.Get<CoroutineComponent>(-5002);
            }
        }

        public CoroutineComponent GetCoroutine()
        {
            return mCoroutine;
        }

        //注销
        public virtual void Dispose()
        {
            Revert();
        }

        //清除
        protected virtual void Clear()
        {
            if (mRequester != null)
            {
                mRequester.Dispose();
            }
            mRequester = null;
        }

        //重置
        public virtual void Reinit(string url)
        {
            mUrl = url;
            if (mNoticeManager == null)
            {
                mNoticeManager = Singletons<NoticeManager>.Instance;
            }
            SetCoroutine();
            InitRequester();
        }

        //回收
        public virtual void Revert()
        {
            Clear();

            // The coroutine is stopped before mCoroutine is dropped, because Stop needs the
            // component.
            if (mCurrentCoroutine != null)
            {
                mCoroutine.Stop(mCurrentCoroutine);
            }

            mUrl = string.Empty;
            Name = string.Empty;
            mCoroutine = null;
            mResultData = null;

            // With the manager gone, SendCommand and SendNotice do nothing until the next Reinit.
            mNoticeManager = null;
            mCurrentCoroutine = null;
        }

        /// <summary>
        /// 设置请求URL
        /// </summary>
        /// <param name="url"></param>
        protected virtual void SetURL(string url)
        {
            // Only stores the URL; the request is not rebuilt until InitRequester runs.
            mUrl = url;
        }

        public virtual string Url {
            get
            {
                return mUrl;
            }
            set
            {
                // Like SetURL, this leaves the current request unchanged.
                mUrl = value;
            }
        }

        //发送广播
        public void SendCommand(int controllerName, int commandName, ICommandParam param = null)
        {
            if (mNoticeManager != null)
            {
                mNoticeManager.SendCommand(controllerName, commandName, param);
            }
        }

        public void SendNotice(INotice param)
        {
            if (mNoticeManager != null)
            {
                
                mNoticeManager.SendNotice(param);
            }
        }
    }
}
