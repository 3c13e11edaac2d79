/*
 * Base class for one row in a function block. It exposes widgets through a serialized m_Items
 * array whose slot meanings each subclass defines, and it can own an array of hidden sub-items.
 * InitOtherItem clones the sub-items from config and wires the row's slot-0 callback to raise
 * onOpenOtherItems with them. Lookups reach those sub-items by key through GetOtherItem, and
 * Dispose detaches button and toggle listeners.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Jalnera.Game
{
    public abstract class IItemEntry : MonoBehaviour
    {
        [SerializeField] protected UIBehaviour[] m_Items;
        /// <summary>
        /// Cached on first use of RectTran so that later reads skip the cast.
        /// </summary>
        private RectTransform rectTransform;
        public abstract float ItemHeight { get; }
        public abstract float ItemWidth { get; }
        public  event UnityAction< IItemEntry[]> onOpenOtherItems;
        private IItemEntry[] mOtherItems;
        /// <summary>
        /// True once InitOtherItem has run with a positive count, even when some or all slots
        /// stayed null.
        /// </summary>
        public bool HasOtherItems { get { return mOtherItems != null; } }
        public RectTransform RectTran 
        {
            get
            {
                if (rectTransform == null) rectTransform = transform as RectTransform;
                return rectTransform;
            }
        }
        public Vector2 Position2D { get { return RectTran.anchoredPosition; } set { RectTran.anchoredPosition = value; } }
        public bool IsVisable { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }
        private string mKeyName = string.Empty;
        public virtual string ItemKeyName
        {
            // When no key is set, the runtime type name serves as the key, so untagged entries of
            // one type share a key.
            get { return string.IsNullOrEmpty(mKeyName) ? GetType().Name : mKeyName; }
            set { mKeyName = value; }
        }
        public virtual Sprite Icon
        {
            get; set;
        }
        public virtual string MethodName
        {
            get; set;
        }
        public virtual string ItemName
        {
            get; set;
        }
        public Transform Parent
        {
            set
            {
                transform.SetParent(value);
                // Resets scale after reparenting, because SetParent keeps world scale and the new
                // parent may be scaled.
                transform.localScale = Vector3.one;
            }
        }
        public IItemEntry GetOtherItem(string keyName)
        {
            if ( string.IsNullOrEmpty(keyName) || mOtherItems == null) 
                return null;
            for (int i = 0; i < mOtherItems.Length; i++)
            {
                // Skips the null slots left for ids that were invalid or skipped.
                if (mOtherItems[i] != null && mOtherItems[i].ItemKeyName == keyName)
                    return mOtherItems[i];
            }
            return null;
        }
        public IItemEntry[] GetAllOtherItems()
        {
            return mOtherItems;
        }
        public T Cast<T>()where T : IItemEntry
        {
            // Throws if this entry is not a T.
            return (T)this;
        }
        public void InitOtherItem(IParentConfig config, int start, int end, IDictionary<string, IItemEntry> templateDic, IDictionary<string, Sprite> icons)
        {
            // The range is inclusive, so start 3 and end 5 give three slots. A count of zero or
            // less leaves mOtherItems null and wires no callback.
            int count = end - start + 1;
            if (count > 0)
            {
                mOtherItems = new IItemEntry[count];
                for (int i = 0; i < count; i++)
                {
                    Debug.Log(start.ToString());
                    Debug.Log((start + i).ToString());
                    ItemContent itemContent;
                    // With start equal to -1 every slot stays null, but the array and the callback
                    // are still created.
                    if(start != -1)
                    {
                        itemContent = config.GetOtherItemContent(start + i);
                        if (itemContent.AndroidValid)
                        {
                            // Sub-items are parented to this row and start hidden. The handler on
                            // onOpenOtherItems decides when to show them.
                            mOtherItems[i] = UnityEngine.Object.Instantiate(templateDic[itemContent.PrefabName]);
                            mOtherItems[i].Parent = transform;
                            mOtherItems[i].ItemName = config[itemContent.NameId, LanguageType.Chinese];
                            mOtherItems[i].ItemKeyName = itemContent.ItemKeyName;
                            mOtherItems[i].IsVisable = false;
                            // Icons are skipped when there is no name or no dictionary, but a name
                            // missing from a non-null dictionary throws.
                            if (!string.IsNullOrEmpty(itemContent.IconName) && icons != null)
                            {
                                mOtherItems[i].Icon = icons[itemContent.IconName];
                            }
                        }
                    }
                   
                }
                // Base SetItemCallback does nothing, so only subclasses that override it, such as
                // CommonItem, expose a control that opens the sub-items.
                SetItemCallback(0, () => { onOpenOtherItems?.Invoke(mOtherItems); });
            }
        }
      
        public virtual void Dispose()
        {
            if (m_Items != null)
            {
                for (int i = 0; i < m_Items.Length; i++)
                {
                    if (m_Items[i] is Button)
                    {
                        (m_Items[i] as Button).onClick.RemoveAllListeners();
                    }
                    else if (m_Items[i] is Toggle)
                    {
                        (m_Items[i] as Toggle).onValueChanged.RemoveAllListeners();
                    }
                }
            }
            // After this, the accessors that index m_Items can no longer be used.
            m_Items = null;
        }
        public virtual void SetItemCallback(int index, UnityAction action)
        {
        }
        public virtual void SetTipsState(bool isVisable, string tipText)
        {
        }
        public void Identity()
        {
            transform.localScale = Vector3.one;
            RectTran.anchoredPosition = Vector2.zero;
        }
    }
}
