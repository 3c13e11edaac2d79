/*
 * Base class for a titled block of item entries inside a settings view. Init turns the serialized
 * template and icon arrays into dictionaries keyed by asset name and releases the arrays. It then
 * has the subclass create the entries (InitItem) and lay them out (SortItem). Lookup helpers later
 * find entries by position or by key, and subclasses fill mBlockWidth and mBlockHeight for the
 * containing view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Jalnera.Game
{
    public abstract class IFuncBlock : MonoBehaviour
    {
        [SerializeField] protected Text m_FuncName;
        [SerializeField] Sprite[] m_Icons;
        [SerializeField] IItemEntry[] m_Templates;
        protected float mBlockWidth;
        protected float mBlockHeight;
        /// <summary>
        /// Filled by InitItem. GetEntryList and GetEntry(string) return null when it is unset.
        /// </summary>
        protected IList<IItemEntry> m_Entries;
        protected IDictionary<string,Sprite> mIconDic;
        protected IDictionary<string, IItemEntry> mTemplateDic;
        protected abstract void InitItem(IParentConfig config,int startId, int endId, float offset);

        protected abstract void SortItem(float offset);
        public bool IsVisable { get { return gameObject.activeSelf; } set { gameObject.SetActive(value); } }
        public Transform Parent
        {
            set{ transform.SetParent(value); }
        }
        public RectTransform RectTran { get { return transform as RectTransform; } }
        public Vector2 Position2D { get { return RectTran.anchoredPosition; } set { RectTran.anchoredPosition = value; } }
        public string BlockKeyName { get; set; }
        public string BlockName { get { return m_FuncName.text; } set { m_FuncName.text = value; } }
        public virtual float BlockHeight { get { return mBlockHeight; } }
        public virtual float BlockWidth { get { return mBlockWidth; } }
        public void Identity()
        {
            transform.localScale = Vector3.one;
            transform.rotation = Quaternion.identity;
            RectTran.anchoredPosition = Vector2.zero;
        }
        public List <IItemEntry> GetEntryList()
        {
            // The as cast returns null unless the subclass stored a List, which CommonBlock does.
            return m_Entries as List<IItemEntry>;
        }
        public T GetEntry<T>(int index, bool isSpecial = false) where T : IItemEntry
        {
            // Returns default when entries are missing or the index is past the end. A stored
            // entry that is not a T makes the cast throw.
            if (m_Entries != null && index < m_Entries.Count)
            {
                return (T)m_Entries[index];
            }
            return default(T);
        }
        public IItemEntry GetEntry(string itemName)
        {
            if ( string.IsNullOrEmpty(itemName) )
                return null;
            if (m_Entries != null)
            {
                for (int i = 0; i < m_Entries.Count; i++)
                {
                    // Matches the first entry whose key equals itemName. Entries without an
                    // explicit key match their type name.
                    if (m_Entries[i].ItemKeyName == itemName)
                        return m_Entries[i];
                }
            }
            return null;
        }

        public virtual void Dispose()
        {
        }
        public void Init(IParentConfig config, int itemStart, int itemEnd, float offset)
        {
            mTemplateDic = new Dictionary<string, IItemEntry>();
            mIconDic = new Dictionary<string, Sprite>();
            // Assigning through the indexer means a later template or sprite with the same name
            // replaces an earlier one instead of throwing.
            for (int i = 0; i < m_Templates.Length; i++)
            {
                mTemplateDic[m_Templates[i].name] = m_Templates[i];
            }
            for (int i = 0; i < m_Icons.Length; i++)
            {
                mIconDic[m_Icons[i].name] = m_Icons[i];
            }
            // The serialized arrays are cleared, so a second Init would fail reading their Length.
            // Init is meant to run once per block.
            m_Templates = null;
            m_Icons = null;
            // SortItem relies on m_Entries being filled by InitItem, so this order is required.
            InitItem(config, itemStart, itemEnd, offset);
            SortItem(offset);
        }
    }
}
