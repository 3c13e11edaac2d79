using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The picture part of a reading panel: the page's picture, caption and number. A page comes in
    /// from the right (start) or the left (end) to the centre.
    /// </summary>
    public class PicbookPicPanel : MonoBehaviour
    {
        const float SIDE_OFFSET = 40f;

        public bool isAutoPlay;
        public Image m_picBook;
        public Text m_CardContent;
        public Text m_CardIndex;
        public RectTransform m_CenterPos;

        /// <summary>
        /// Shows the first page and brings it in; onFinish runs once it is in, or onRenege when
        /// auto-play was stopped meanwhile.
        /// </summary>
        public void PlayOriginPicbook(PicbookModuleData page, int count, Action onFinish, Action onRenege)
        {
            m_picBook.sprite = page.cardImg;
            m_CardContent.text = page.cardContent;
            m_CardIndex.text = page.index + "/" + count;
            SetPicToStart();
            m_picBook.transform.DOMoveX(m_CenterPos.anchoredPosition.x, 1f).OnComplete(() =>
            {
                if (isAutoPlay)
                    onFinish?.Invoke();
                else
                    onRenege?.Invoke();
            });
        }

        /// <summary>
        /// Stops the picture and puts it back at the centre.
        /// </summary>
        public void Renege()
        {
            m_picBook.transform.DOKill();
            SetPicX(m_CenterPos.anchoredPosition.x);
        }

        public void SetPicToStart()
        {
            SetPicX(m_CenterPos.anchoredPosition.x + SIDE_OFFSET);
        }

        public void SetPicToEnd()
        {
            SetPicX(m_CenterPos.anchoredPosition.x - SIDE_OFFSET);
        }

        private void SetPicX(float x)
        {
            Vector3 position = m_picBook.transform.position;
            m_picBook.transform.position = new Vector3(x, position.y, position.z);
        }
    }
}
