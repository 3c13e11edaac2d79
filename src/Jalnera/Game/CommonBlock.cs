/*
 * Lays out one function block as a vertical list of item entries drawn from config. InitItem
 * clones a template for each entry range id marked AndroidValid, fills in its name, key and icon,
 * builds any sub-items, and accumulates the block's size. SortItem then positions the entries
 * below the block's own header height. IFuncBlock.Init calls the two in that order after it builds
 * the template and icon dictionaries.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Jalnera.Game
{
    public class CommonBlock : IFuncBlock
    {
        protected override void InitItem(IParentConfig config, int startId, int endId, float offset)
        {
            // The block's own rect height is the starting total, and each entry then adds its
            // height plus one offset. With a header of 80, two entries of 100 and an offset of 10,
            // the total is 80+110+110-10 = 290.
            mBlockHeight = RectTran.rect.height;
            mBlockWidth = RectTran.rect.width;
            m_Entries = new List<IItemEntry>();
            ItemContent itemContent;
            // The range is inclusive. When endId is less than startId the loop does not run.
            for (int i = 0; i < endId - startId + 1;i++)
            {
                itemContent = config.GetItemContent(startId + i);
                if (itemContent.AndroidValid)
                {
                    // PrefabName must be a key in mTemplateDic, and a non-empty IconName must be a
                    // key in mIconDic, or the dictionary lookup throws.
                    IItemEntry entry = Object.Instantiate(mTemplateDic[itemContent.PrefabName]);
                    entry.RectTran.SetParent(transform);
                    entry.RectTran.localScale = Vector3.one;
                    entry.RectTran.anchoredPosition = Vector2.zero;
                    mBlockHeight += (entry.ItemHeight + offset);
                    entry.ItemName = config[itemContent.NameId, LanguageType.Chinese];
                    entry.ItemKeyName = itemContent.ItemKeyName;
                    entry.Icon = string.IsNullOrEmpty(itemContent.IconName) ? null :
                         mIconDic[itemContent.IconName];
                    m_Entries.Add(entry);
                    if (entry.ItemWidth > mBlockWidth) mBlockWidth = entry.ItemWidth;
                    if (itemContent.HasOtherItems)
                    {
                        entry.InitOtherItem(config, itemContent.OtherItemStartId, itemContent.OtherItemEndId,
                        mTemplateDic, mIconDic);
                    } 
                } 
            }
            // Removes the offset added after the last entry, so offsets only fall between entries
            // and after the header. If no entry was valid, the result is the header height minus
            // one offset.
            mBlockHeight -= offset;
        }
        protected override void SortItem(float offset)
        {
            // The first centre lies one offset plus half the block's rect height, plus half the
            // first entry's height, below zero. With a header of 80, an offset of 10 and entries
            // of 100, that gives -(10+40)-50 = -100, and the next centre is -100-(50+50+10) =
            // -210.
            float posY = - (offset + RectTran.rect.height/2f) - m_Entries[0].ItemHeight/2f;
            for (int i = 0; i < m_Entries.Count; i++)
            {
                // The x position is half the width difference. An entry 300 wide in a block 500
                // wide gets x = -100.
                m_Entries[i].RectTran.anchoredPosition = new Vector2(m_Entries[i].RectTran.rect.width/2f-RectTran.rect.width/2f,posY);
                if (i+1 < m_Entries.Count)
                {   
                    posY -= (m_Entries[i].ItemHeight/2f + m_Entries[i + 1].ItemHeight / 2  + offset);        
                }
            }
        }
    }
}
