/*
 * Drives one child-profile row whose widgets come from the inherited m_Items array by fixed slot.
 * Slot 0 is the header image, 2 the name, 3 the gender label, 4 the age and 10 the gender icon.
 * Properties write straight into those widgets, so the serialized slot order must match the
 * prefab.
 */
using Jalnera.Framework.UI;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
namespace Jalnera.Game
{
    public class BabyItem : IItemEntry
    {
        [SerializeField] GameObject m_LoginBg;
        [SerializeField] Sprite[] m_HeaderPics;
        [SerializeField] Sprite[] m_GenderPics;
        protected ProfileProxy mProfileProxy;
        public override float ItemHeight
        {
            get{return RectTran.rect.height;}
        }
        public override float ItemWidth
        {
            get{return RectTran.rect.width;}
        }
        /// <summary>
        /// The login background is shown only while the item is not logged in.
        /// </summary>
        public bool IsLogined { set => m_LoginBg.SetActive(!value); }
        /// <summary>
        /// True selects entry 0 of the gender and header sprite arrays and false selects entry 1,
        /// so each array needs at least two sprites. Setting Header afterwards replaces this
        /// default header picture.
        /// </summary>
        public bool IsBoy
        { 
            set
            {
                (m_Items[3] as Text).text = value ? "小王子" : "小公主";
                (m_Items[10] as Image).sprite = value ? m_GenderPics[0] : m_GenderPics[1];
                Image header = m_Items[0] as Image;
                header.sprite = value ? m_HeaderPics[0] : m_HeaderPics[1];
                header.SetNativeSize();
            } 
        }
        public string BabyName
        {
            get {return (m_Items[2] as Text).text;}
            set{(m_Items[2] as Text).text = value;}
        }
        public string Age
        {
            // A null or empty age leaves the previous age text unchanged.
            set{ if (!string.IsNullOrEmpty(value)) (m_Items[4] as Text).text = value.Append("岁");}
        }
        public Sprite Header
        {
            get { return (m_Items[0] as Image).sprite; }
            set{
                Image header = m_Items[0] as Image;
                header.sprite = value;
                header.SetNativeSize();
            }
        }
        /// <summary>
        /// If the slot at index is not a Button the call does nothing. Listeners accumulate,
        /// because earlier ones are not removed.
        /// </summary>
        public override void SetItemCallback(int index, UnityAction action)
        {
            (m_Items[index] as Button)?.onClick.AddListener(action);
        }  
    }
}
