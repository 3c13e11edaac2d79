using System;
using System.Collections;
using System.IO;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine.Networking;

namespace Jalnera.Game
{
    /// <summary>
    /// The after-class practice page: each of its items (PracticeAfterClassItem) is a word whose
    /// homework is the bundle "homework/homework_ID.ab" of the resources. RefreshHomework downloads it
    /// (downloadProgress follows the download), DownloadCurPageToLocal keeps it in the app's writable
    /// folder, and OpenHomework loads the kept homework and closes the page for it.
    /// </summary>
    public class PracticeAfterClassPage : UIPage
    {
        public AllLettersData mAllLettersData = Singletons<AllLettersData>.Instance;
        /// <summary>
        /// The share of the current download that has come, from 0 to 1.
        /// </summary>
        public float downloadProgress;

        private UnityWebRequest mRequest;
        private string mHomeworkAB;

        private static string GetHomeworkAB(string wordId)
        {
            return "homework/homework_" + wordId + ".ab";
        }

        public void RefreshHomework(string wordId, Action onDownloaded)
        {
            mHomeworkAB = GetHomeworkAB(wordId);
            downloadProgress = 0;
            StartCoroutine(Download(onDownloaded));
        }

        private IEnumerator Download(Action onDownloaded)
        {
            mRequest = new UnityWebRequest(StringUtils.ResourceReadOnlyPath(StringUtils.PATH_SYMBOL, mHomeworkAB)) { downloadHandler = new DownloadHandlerBuffer() };
            var operation = mRequest.SendWebRequest();
            while (!operation.isDone)
            {
                downloadProgress = mRequest.downloadProgress;
                yield return null;
            }
            downloadProgress = mRequest.downloadProgress;
            onDownloaded?.Invoke();
        }

        /// <summary>
        /// Keeps the downloaded homework in the writable folder; one kept before stays unless isCover.
        /// </summary>
        public void DownloadCurPageToLocal(bool isCover, Action onKept)
        {
            string path = StringUtils.ResourceReadWritePath(StringUtils.PATH_SYMBOL, mHomeworkAB);
            if (isCover || !File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, mRequest.downloadHandler.data);
            }
            onKept?.Invoke();
        }

        /// <summary>
        /// The item's homework, once it is kept: it is loaded (from the writable folder), then the page closes.
        /// </summary>
        public void OpenHomework(PracticeAfterClassItem item, string wordId)
        {
            if (!item.isLoaded)
                return;
            var loader = new SimpleLoader { OnLoaded = target => Close(), IsAutoRelease = true };
            loader.AddABUpdate(GetHomeworkAB(wordId));
        }
    }
}
