using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// A level card: its title, the lessons learned of its lessons, whether it is locked or chosen;
    /// tapping an unlocked card chooses the level.
    /// </summary>
    public class LessonLevelItemRender : LessonItemRender
    {
        [SerializeField] Text m_Title;
        [SerializeField] Text m_Progress;
        [SerializeField] GameObject m_Lock;
        [SerializeField] GameObject m_Selected;
        [SerializeField] Button m_Button;
        LessonViewItemData mData;

        private void Awake()
        {
            m_Button.onClick.AddListener(OnClick);
        }

        public override void UpdateContent(IItemData data)
        {
            mData = data as LessonViewItemData;
            m_Title.text = mData.levelTitle2;
            m_Progress.text = mData.levelLessonNum2 + "/" + mData.levelLessonAllNum2;
            m_Lock.SetActive(!mData.isLevelUnlock);
            m_Selected.SetActive(mData.selected == 1);
            m_Button.interactable = mData.isLevelUnlock;
        }

        private void OnClick()
        {
            mData?.onLevelItemClick?.Invoke(mData.level);
        }
    }
}
