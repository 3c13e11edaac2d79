using Jalnera.Framework.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// What a book card shows of its book: its name and cover, and the lock (with the buy button)
    /// of a locked book.
    /// </summary>
    public class PicbookItemDataShower : MonoBehaviour, IDispose
    {
        [SerializeField] Text m_BookName;
        [SerializeField] Image m_TopImage;
        [SerializeField] GameObject m_LockMask;

        public void UpDateDatas(ref PicbookItemRes res)
        {
            m_BookName.text = res.bookName;
        }

        public Sprite GetTopImage()
        {
            return m_TopImage.sprite;
        }

        public void ShowLockMask()
        {
            m_LockMask.SetActive(true);
        }

        public void HideLockMask()
        {
            m_LockMask.SetActive(false);
        }

        public void Dispose()
        {
            m_TopImage.sprite = null;
        }
    }
}
