/*
 * Shows a rating row with four titled progress lines. Slots 0 to 3 of m_Items are label texts, 4
 * to 7 the matching fill images and 8 the tip text. The first line also moves a cursor along its
 * bar. SetRateTitles must supply at least four titles before SetRateProgress is called.
 */
using UnityEngine;
using Jalnera.Game;
using UnityEngine.UI;
using Jalnera.Framework.UI;
namespace Jalnera.Game
{
    public class RateItem : IItemEntry
    {
        [SerializeField] RectTransform m_Cursor;
        string[] mTitles;
        public override float ItemHeight { get { return RectTran.rect.height; } }
        public override float ItemWidth { get { return RectTran.rect.width; } }
        /// <summary>
        /// Tip and CursorContent both write to the text in slot 8.
        /// </summary>
        public string Tip
        {
            set { (m_Items[8] as Text).text = value; }
        }
        public string CursorContent
        {
            set
            {
                (m_Items[8] as Text).text = value;
            }
        }
        public void SetRateTitles(string[] titleNames)
        {
            mTitles = titleNames;
        }
        // 设置评分
        public void SetRateProgress(int index,float complete,float total)
        {
            // Indexes outside 0 to 3 are ignored. The label combines the title with complete and
            // total, with complete coloured by rich text. The fill is complete/total, so 3 of 4
            // gives 0.75, and for index 0 on a bar 400 wide the cursor x becomes 400*0.75 = 300.
            if (index >= 4 || index < 0)  return;
            (m_Items[index] as Text).text = mTitles[index].Append(string.Format(" <color=#C59DDFFF>{0}</color>/{1}", complete.ToString(), total.ToString()));
            (m_Items[index+4] as Image).fillAmount = complete / total;
            if (index == 0)
            {
                RectTransform rect = m_Items[index + 4].transform as RectTransform;
                Vector2 tmpVec =  m_Cursor.anchoredPosition;
                tmpVec.x = rect.rect.width  * (complete / total);
                m_Cursor.anchoredPosition = tmpVec;
            }
        }
    }
}
