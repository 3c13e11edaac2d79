/*
 * Presents one generic settings row through fixed m_Items slots: 0 is the icon image, 1 the name
 * text, 2 the extra info text, 3 the action button and 4 the tip text. IItemEntry.InitOtherItem
 * calls SetItemCallback on it to attach the handler that opens sub-items.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Jalnera.Game
{
    public class CommonItem : IItemEntry
    {
        public override Sprite Icon
        {
            // SetNativeSize resizes the icon to the new sprite's pixel size.
            set { (m_Items[0] as Image).sprite = value; (m_Items[0] as Image).SetNativeSize(); }
        }
        public override string ItemName
        {
            get => (m_Items[1] as Text).text;
            set { (m_Items[1] as Text).text = value; }
        }
        public string OtherInfo
        {
            get => (m_Items[2] as Text).text;
            set { (m_Items[2] as Text).text = value; }
        }
        public override float ItemHeight
        {
            get { return RectTran.rect.height; }
        }
        public override float ItemWidth
        {
            get { return RectTran.rect.width; }
        }
        /// <summary>
        /// The index only has to be non-negative, because the handler always goes on the button in
        /// slot 3. Existing listeners are removed first, so each call replaces the previous
        /// handler, including one set by InitOtherItem.
        /// </summary>
        public override void SetItemCallback(int index, UnityAction action)
        {
            if (index >= 0 && action != null)
            {
                Button btn = m_Items[3] as Button;
                btn.interactable = true;
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(action);
            }
        }
        /// <summary>
        /// The tip is hidden by setting its alpha to zero, not by deactivating it, so its text is
        /// still replaced on every call.
        /// </summary>
        public override void SetTipsState(bool isVisable, string tipText = "New")
        {
            Text txt = m_Items[4] as Text;
            Color tmpCor = txt.color;
            tmpCor.a = isVisable ? 1 : 0; 
            txt.color = tmpCor;
            txt.text = tipText;
        }
    }
}
