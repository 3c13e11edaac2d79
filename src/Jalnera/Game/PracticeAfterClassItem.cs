/*
 * Drives one after-class practice entry for a word. Init loads the letter and icon sprites from
 * that word's asset bundle. The download button asks the owning page to refresh the homework;
 * while that runs, Update mirrors the page's downloadProgress scaled to at most 0.9. On completion
 * the page saves the data locally, and the bar then reaches 1 while the mask fades out.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using DG.Tweening;

namespace Jalnera.Game
{
    public class PracticeAfterClassItem : MonoBehaviour
    {
        public Image letterImg;
        public Image complete_Image;
        public Button download_button;
        public Button enterHomework_button;
        public Text download_Text;

        public Image downloadProgress;
        public Image downloadMask;

        public GameObject progressPlane;

        public bool isLoaded;
        public Image iconImage;
        public string curWordId;

        public PracticeAfterClassPage practiceAfterClassPage { get; set; }

        private LetterData mCurLetterData;
		private string wordResPath;

        public bool isDownloading;

        private float progress;
        private void Start()
        {
            progressPlane.SetActive(false);
            download_button.onClick.AddListener(StartDownload);
            enterHomework_button.onClick.AddListener(OpenHomeworkPage);
        }
        /// <summary>
        /// 初始化内容
        /// </summary>
        public void Init(int wordId, PracticeAfterClassPage creater)
        {
            practiceAfterClassPage = creater;
            curWordId = wordId.ToString();
            // Example: wordId 12 gives "word_12/word_12.ab". Both sprites are read from this
            // bundle.
            wordResPath = "word_" + curWordId + "/word_" + curWordId + ".ab";
            mCurLetterData = practiceAfterClassPage.mAllLettersData.GetLetterData(wordId);
            letterImg.sprite = GetSprite(wordResPath, "en_game_normal_uc_" + curWordId);
            letterImg.SetNativeSize();
            // The icon uses the first wsIds entry, so the letter data needs at least one.
            iconImage.sprite = GetSprite(wordResPath, "ws_pic_w_" + mCurLetterData.wsIds[0]);
            iconImage.SetNativeSize();
        }

		/// <summary>
		/// 获取对应Sprite
		/// </summary>
		/// <param name="abPath">ab路径</param>
		/// <param name="spriteName">需要的图片名</param>
		/// <returns></returns>
		private Sprite GetSprite(string abPath, string spriteName)
		{
			Texture2D texture = Singletons<AssetBundlesManager>.Instance.GetAsset<Texture2D>(abPath, spriteName);
			// Each call creates a new sprite covering the whole texture, with its pivot at the
			// centre.
			return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}

		/// <summary>
		/// 打开详情并关闭当前页面
		/// </summary>
		private void OpenHomeworkPage()
        {
            practiceAfterClassPage.OpenHomework(this, curWordId);
        }
        /// <summary>
        /// 开始下载
        /// </summary>
        private void StartDownload()
        {
            complete_Image.gameObject.SetActive(false);
            download_button.gameObject.SetActive(false);
            DownloadCurPractice();
        }

        public void DownloadCurPractice()
        {
            // The listener is removed so that a second click cannot start another download.
            download_button.onClick.RemoveListener(StartDownload);
            isDownloading = true;
            download_Text.text = "下载中";
            progressPlane.SetActive(true);
            Progress = 0f;
            DownloadHomeworkPic();
		}

		private void DownloadHomeworkPic()
		{
			practiceAfterClassPage.RefreshHomework(curWordId, DownLoadComplete);
		}

        private void DownLoadComplete()
        {
            isLoaded = true;
            // 0.9 matches the ceiling Update uses, so the bar never moves backwards, and the last
            // tenth is left for the local save.
            Progress = 0.9f;
            //下载完成转存
            practiceAfterClassPage.DownloadCurPageToLocal(false, ToLocalComplete);
        }

        private void ToLocalComplete()
        {
            // The mask fades over 0.3 s and the progress panel is hidden when the fade ends.
            downloadMask.DOFade(0, 0.3f).OnComplete(()=> { progressPlane.SetActive(false); });
            Progress = 1f;
        }

        public float Progress 
        {
            get 
            {
                return progress;
            }
            // The setter keeps the fill image in step with the stored value.
            set 
            {
                progress = value;
                downloadProgress.fillAmount = progress;
            } 
        }

        private void Update()
        {
            // Runs only during a download that has not finished and once the page reports a
            // non-zero progress. Example: a page progress of 0.5 shows 0.45.
            if (practiceAfterClassPage != null && isDownloading && !isLoaded && practiceAfterClassPage.downloadProgress != 0)
            {
                Progress = practiceAfterClassPage.downloadProgress * 0.9f;
                Debug.Log(Progress);
            }
        }
    } 
}
