using System;
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The picture books: the list of table BOOKS (rows below 100: book_name, is_free, star_count,
    /// increase_count; a book is unlocked when free or for a VIP), and each book's bundle
    /// ("picbooks/picbook_N.ab") with its entries (the text asset "pages": type, content, image,
    /// audio, the image and audio assets of the bundle).
    /// </summary>
    public class PicturebookData : Singletons<PicturebookData>
    {
        public const int BOOKS = 52;

        public List<PicbookItemRes> GetListItemData()
        {
            bool isVip = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile).HasVipPermissions;
            JSONObject table = ApplicationExtensions.GetDataProxy<ProxyEnMissions>((int)DataProxyType.EnvelopMission).GetTabelModel(BOOKS).Source;
            var books = new List<PicbookItemRes>();
            for (int i = 0; i < table.Count; i++)
            {
                JSONObject row = table[i];
                if (row.GetIntValue("id") >= 100)
                    continue;
                books.Add(new PicbookItemRes
                {
                    bookIndex = row.GetIntValue("id"),
                    bookName = row.GetStringValue("book_name"),
                    isUnLock = isVip || row.GetBoolValue("is_free"),
                    starCountFormCSV = row.GetIntValue("star_count"),
                    increaseCount = row.GetIntValue("increase_count")
                });
            }
            return books;
        }

        /// <summary>
        /// Loads the book's bundle; onLoaded runs once it is loaded.
        /// </summary>
        public void LoadABRes(int bookIndex, Action<SimpleLoader> onLoaded)
        {
            var loader = new SimpleLoader { IsAutoRelease = true };
            loader.OnLoaded += onLoaded;
            loader.AddABUpdate(GetABName(bookIndex));
        }

        /// <summary>
        /// The entries of the loaded book, in order.
        /// </summary>
        public List<PicbookModuleData> GetBookPages(int bookIndex)
        {
            var manager = Singletons<AssetBundlesManager>.Instance;
            string abName = GetABName(bookIndex);
            JSONObject pages = JSONObject.Create(manager.GetAsset<TextAsset>(abName, "pages").text);
            var entries = new List<PicbookModuleData>();
            for (int i = 0; i < pages.Count; i++)
            {
                entries.Add(new PicbookModuleData
                {
                    contentType = (ContentType)Enum.Parse(typeof(ContentType), pages[i].GetStringValue("type")),
                    cardContent = pages[i].GetStringValue("content"),
                    cardImg = manager.GetAsset<Sprite>(abName, pages[i].GetStringValue("image")),
                    audioClip = manager.GetAsset<AudioClip>(abName, pages[i].GetStringValue("audio"))
                });
            }
            return entries;
        }

        private static string GetABName(int bookIndex)
        {
            return "picbooks/picbook_" + bookIndex + ".ab";
        }
    }
}
