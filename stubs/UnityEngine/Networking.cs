// Stand-in for Unity's UnityEngine.Networking (UnityWebRequest and its download handlers). It does
// the real work: http(s) through HttpClient, file:// URLs and plain paths from disk. A request sent in
// one frame completes at the start of the next frame (that frame waits for the I/O, at most
// TimeoutSeconds), so every run sees the same frames. A finished request reads as Unity's does:
// responseCode (200 for a file that was read), isNetworkError (no connection, no file),
// isHttpError (status 400 and up), error, and the bytes in its download handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        const int TimeoutSeconds = 30;
        /// <summary>
        /// Requests time out here after TimeoutSeconds, which is 30 seconds; a Unity request has no
        /// timeout unless its timeout property is set.
        /// </summary>
        static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
        static readonly List<UnityWebRequest> sPending = new List<UnityWebRequest>();

        static UnityWebRequest() { Engine.AddFrameHook(CompletePending); }

        UnityWebRequestAsyncOperation mOperation;
        Task<(long code, byte[] data, string error)> mTask;
        int mSentFrame;
        bool mDisposed;

        byte[] mPostData;

        public UnityWebRequest(string url) { this.url = url; }

        /// <summary>A POST of the form's fields (application/x-www-form-urlencoded).</summary>
        public static UnityWebRequest Post(string uri, WWWForm form)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer(), mPostData = form.data };
        }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public bool isDone { get; private set; }
        public float downloadProgress { get; private set; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (mOperation != null || mDisposed)
                throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            mOperation = new UnityWebRequestAsyncOperation();
            mSentFrame = Time.frameCount;
            mTask = Fetch(url, mPostData);
            sPending.Add(this);
            Engine.PendingOperations++;
            return mOperation;
        }

        static Task<(long, byte[], string)> Fetch(string url, byte[] postData)
        {
            if (url.StartsWith("http://") || url.StartsWith("https://"))
                return Task.Run(async () =>
                {
                    try
                    {
                        var content = postData == null ? null : new ByteArrayContent(postData);
                        content?.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                        using (var response = await (content == null ? sClient.GetAsync(url) : sClient.PostAsync(url, content)))
                        {
                            var data = await response.Content.ReadAsByteArrayAsync();
                            var code = (long)response.StatusCode;
                            return (code, data, code >= 400 ? "HTTP/1.1 " + code + " " + response.ReasonPhrase : null);
                        }
                    }
                    catch (Exception)
                    {
                        return (0L, (byte[])null, "Cannot connect to destination host");
                    }
                });
            var path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
            return Task.FromResult(File.Exists(path)
                ? (200L, File.ReadAllBytes(path), (string)null)
                : (0L, (byte[])null, "Cannot connect to destination host"));
        }

        static void CompletePending()
        {
            foreach (var request in sPending.ToArray())
                if (request.mSentFrame < Time.frameCount) request.Complete();
        }

        void Complete()
        {
            sPending.Remove(this);
            Engine.PendingOperations--;
            if (mDisposed) return;
            var (code, data, err) = mTask.Wait(TimeSpan.FromSeconds(TimeoutSeconds + 1)) ? mTask.Result : (0L, null, "Request timeout");
            responseCode = code;
            error = err;
            isNetworkError = code == 0;
            isHttpError = code >= 400;
            if (data != null && downloadHandler != null) downloadHandler.Receive(data, url);
            downloadProgress = 1;
            isDone = true;
            mOperation.progress = 1;
            mOperation.isDone = true;
        }

        public void Dispose()
        {
            mDisposed = true;
            downloadHandler = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text { get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); } }
        internal virtual void Receive(byte[] bytes, string url) { data = bytes; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Reads the received bytes as a bundle file (see AssetBundle.cs).</summary>
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public AssetBundle assetBundle { get; private set; }

        internal override void Receive(byte[] bytes, string url)
        {
            base.Receive(bytes, url);
            assetBundle = AssetBundle.Read(bytes, Path.GetFileName(url));
        }

        public static AssetBundle GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerAssetBundle)?.assetBundle; }
    }

    /// <summary>Makes a blank texture named after the file that was received (see Assets.cs).</summary>
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override void Receive(byte[] bytes, string url)
        {
            base.Receive(bytes, url);
            // The received bytes are never decoded, unlike Unity, which loads the downloaded image
            // into the texture, so its size and pixels here stay those of a new Texture2D.
            texture = new Texture2D { name = Path.GetFileNameWithoutExtension(url) };
        }

        public static Texture2D GetContent(UnityWebRequest www) { return (www.downloadHandler as DownloadHandlerTexture)?.texture; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() }; }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerAssetBundle() }; }
    }

    public static class UnityWebRequestMultimedia
    {
        /// <summary>
        /// The audio type is ignored and a plain buffer handler is attached, unlike Unity, which
        /// attaches a DownloadHandlerAudioClip that decodes the bytes into an AudioClip.
        /// </summary>
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) { return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() }; }
    }
}
