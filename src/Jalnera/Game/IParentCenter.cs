using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Interfaces;
using UnityEngine.Events;
using UnityEngine.UI;
namespace Jalnera.Game
{
    /// <summary>
    /// Base class for the scrollable settings view that a parent-center page hosts. It holds the
    /// blocks created from m_Template with the given offsets, reports its size through Height and
    /// Width, and resolves items by block key and item key. Visibility changes run the WhenVisable
    /// or WhenInvisable hook after the GameObject is toggled. The onSetTitle callback lets the view
    /// change the hosting page's title.
    /// </summary>
    public abstract class IParentCenter : MonoBehaviour
    {
        [SerializeField] Text m_PartName;
        [SerializeField] protected IFuncBlock m_Template;
        [SerializeField] protected float m_ItemOffset;
        [SerializeField] protected float m_BlockOffset;
        public UnityAction<string> onSetTitle;
        /// <summary>
        /// Set by the subclass's Init. GetBlock reads it without a null check.
        /// </summary>
        protected IList<IFuncBlock> mBlocks;
        public abstract float Height { get;}
        public abstract float Width { get; }
        public Vector2 Position2D { get { return RectTrans.anchoredPosition; } set { RectTrans.anchoredPosition = value; } }
        public RectTransform RectTrans { get { return transform as RectTransform; } }
        public bool Visable
        {
            get { return gameObject.activeSelf; }
            set
            {
                gameObject.SetActive(value);
                if (value)
                {
                    WhenVisable();
                }
                else
                {
                    WhenInvisable();
                }
            }
        }
        protected virtual void WhenVisable()
        {
        }
        protected virtual void WhenInvisable()
        {
        }
        public IFuncBlock GetBlock(string name)
        {
            for (int i = 0; i < mBlocks.Count; i++)
            {
                // Returns the first block with a matching key.
                if (mBlocks[i].BlockKeyName == name)
                {
                    return mBlocks[i];
                }
            }
            return null;
        }
        public IItemEntry GetItem(string blockName, string itemName)
        {
            return GetItem<IItemEntry>(blockName, itemName);
        }
        public virtual T GetItem<T>(string blockKey, string itemKey) where T : IItemEntry
        {
            // A missing block list or an empty key yields default.
            if (mBlocks == null || string.IsNullOrEmpty(blockKey) || string.IsNullOrEmpty(itemKey)) 
                return default(T);
            IItemEntry entry = null;
            for (int i = 0; i < mBlocks.Count; i++)
            {
                // 当前功能块直接查找提示 Entry
                // 逻辑：先看当前功能块下有没有直接的 Entry，如果有，就完了，没有的话就继续往下寻找
                // Failing that, the sub-items of that block's entries are searched.
                if(mBlocks[i].BlockKeyName ==  blockKey)
                {
                    entry = mBlocks[i].GetEntry(itemKey);
                    if(entry != default(IItemEntry) )
                    {
                        return entry.Cast<T>();
                    }
                }
                // Blocks with other keys are skipped. The sub-item search runs only on the
                // matching block and only after its direct lookup fails.
                if (mBlocks[i].BlockKeyName != blockKey)
                    continue;
                List<IItemEntry> entries = mBlocks[i].GetEntryList();
                // Stops at the first entry whose sub-items contain the key, so a duplicate key in
                // a later entry is never reached.
                for (int j = 0; j < entries.Count; j++)
                {
                    if(entries[j].HasOtherItems)
                    {
                        entry = entries[j].GetOtherItem(itemKey);
                        if(entry != default(IItemEntry) )
                        {
                            return entry.Cast<T>();
                        }
                    }
                }
            }
            return default(T);
        }
        public virtual void Init(IParentConfig config, float viewHeight,RectTransform view = null)
        {
        }
        /// <summary>
        /// Replaces the serialized template and offsets in code.
        /// </summary>
        public void SetBlockTemplate(IFuncBlock block, float blockOffset, float itemOffset)
        {
            m_Template = block;
            m_BlockOffset = blockOffset;
            m_ItemOffset = itemOffset;
        }
    }
}
