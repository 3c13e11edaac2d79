/*
 * Builds and drives the parent settings panel. It creates one block per Android-valid section of
 * root entry 2, stacks the blocks vertically, and wires each item's handler to open a page, show a
 * message, log an analytics event, or run cache clearing or sign-out. Init fills the blocks, then
 * the proxies, then the callbacks, because the callbacks read the player's saved volumes. After
 * login or a 2068 notice, UpdateData fills the baby item and shows the quit block; AfterSignOut
 * hides it again. The about-us item swaps this panel for its nested entries until the panel
 * becomes visible again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Jalnera.AppointerIOC;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Framework.ObjectPool;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class ParentSetting : IParentCenter, INetLoginStatuReceiver
    {
        private ProfileProxy mProxy;
        private ProxyGameSettings mGameSetting;
        private PlayerLocalData mPlayer;
        private RectTransform mContentRect;

        /// <summary>
        /// Total stacked height of the blocks, set by SortBlock and exposed through Height.
        /// </summary>
        private float mHeight;
        /// <summary>
        /// Height of the visible view passed to Init. AboutUs sizes the content rect to this value
        /// and places entries relative to half of it.
        /// </summary>
        private float mViewHeight;
        private ITalkingDataSDK mTalkingDataSDK;

        /// <summary>
        /// Read at the end of Init to choose between filling the logged-in data now and waiting for
        /// the start-login notice.
        /// </summary>
        public bool LoginedStatuReceiver { get; set; }

        public override float Height
        {
            get { return this.mHeight; }
        }

        public override float Width
        {
            get { return this.RectTrans.rect.width; }
        }

        /// <summary>
        /// Drops references and removes the sign-out handler and both notice handlers. The
        /// start-login handler is unregistered even when Init skipped registering it because a user
        /// was already logged in.
        /// </summary>
        private void OnDestroy()
        {
            this.mTalkingDataSDK = null;
            this.mProxy = null;
            this.mGameSetting = null;
            this.mPlayer = null;
            this.mContentRect = null;

            IOCExtensions.RemoveNotices(AfterSignOut);
            NoticeManager.Instance.Unregister(2068, UpdateChildData);
            NoticeManager.Instance.Unregister(Consts.N_START_LOGIN, UpdateInfo);
        }

        /// <summary>
        /// Order matters: blocks must exist before SortBlock positions them and before
        /// InitItemCallback looks items up, and mPlayer must be set before InitItemCallback reads
        /// the saved volumes. The view may be null, in which case the about-us expansion does
        /// nothing.
        /// </summary>
        public override void Init(IParentConfig config, float viewHeight, RectTransform view = null)
        {
            this.mTalkingDataSDK = SDKManager.Instance.GetSDK<ITalkingDataSDK>();
            this.mContentRect = view;
            this.mViewHeight = viewHeight;
            InitBlock(config);
            SortBlock();

            this.mPlayer = PlayerLocalData.Instance;
            this.mProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>((int)DataProxyType.Profile);
            this.mProxy.AddLoginStatuReceiver(this);
            this.mGameSetting = ApplicationExtensions.GetDataProxy<ProxyGameSettings>((int)DataProxyType.GameSettings);

            InitItemCallback(config);

            IOCExtensions.AddNotices(AfterSignOut);

            // When no user is logged in, the quit block is hidden and UpdateData is deferred until
            // the start-login notice arrives.
            if (LoginedStatuReceiver)
            {
                UpdateData();
            }
            else
            {
                this.GetBlock("quit").IsVisable = false;
                NoticeManager.Instance.Register(Consts.N_START_LOGIN, UpdateInfo);
            }
        }

        /// <summary>
        /// Walks the inclusive section range of root entry 2 and clones the template once for each
        /// section whose AndroidValid flag is set; the iOS flag is not consulted here. For example,
        /// start 3 and end 6 give count 4 and sections 3 to 6. Blocks are added in section-id
        /// order, and SortBlock keeps that order from top to bottom.
        /// </summary>
        private void InitBlock(IParentConfig config)
        {
            var root = config.GetParentContent(2);
            this.mBlocks = new List<IFuncBlock>();

            for (int i = 0, count = root.BlockEndId - root.BlockStartId + 1; i < count; i++)
            {
                var block = config.GetSettingContent(root.BlockStartId + i);
                if (!block.AndroidValid)
                    continue;

                // SetParent keeps world scale by default, so the clone's local scale is reset to
                // one after parenting.
                var newBlock = Instantiate(this.m_Template);
                newBlock.RectTran.SetParent(this.transform);
                newBlock.RectTran.localScale = Vector3.one;
                newBlock.BlockKeyName = block.BlockKeyName;
                newBlock.Init(config, block.ItemStartId, block.ItemEndId, this.m_ItemOffset);
                newBlock.BlockName = config[block.NameId];
                this.mBlocks.Add(newBlock);
            }
        }

        /// <summary>
        /// Stacks blocks downward: the first sits half its rect height plus one offset below zero,
        /// and each later block sits one block height plus one offset lower. For example, with
        /// heights 100 and 80 and offset 10, block 0 goes to -60, y becomes -170, block 1 goes to
        /// -170, y becomes -260, and mHeight is 260. This needs at least one block, because it
        /// reads the first block's rect.
        /// </summary>
        private void SortBlock()
        {
            float y = -(this.mBlocks[0].RectTran.rect.height / 2 + this.m_BlockOffset);

            for (int i = 0, count = this.mBlocks.Count; i < count; i++)
            {
                this.mBlocks[i].RectTran.anchoredPosition = new Vector2(-this.mBlocks[i].BlockWidth / 2, y);
                y -= (this.mBlocks[i].BlockHeight + this.m_BlockOffset);
            }

            this.mHeight = Mathf.Abs(y);
        }

        /// <summary>
        /// Each volume setter applies the value to the live game settings and to the saved player
        /// info, then saves at once. Slider 1 of the music item calls this setter, and slider 0
        /// calls SetMusicVol.
        /// </summary>
        private void SetSoundVol(float volume)
        {
            this.mGameSetting.SoundVolume = volume;
            this.mPlayer.PlayerInfo.sound_vol = volume;
            this.mPlayer.Save();
        }

        private void SetMusicVol(float volume)
        {
            this.mGameSetting.MusicVolume = volume;
            this.mPlayer.PlayerInfo.music_vol = volume;
            this.mPlayer.Save();
        }

        /// <summary>
        /// Both notice handlers ignore the payload and only refresh the logged-in data.
        /// </summary>
        private void UpdateChildData(ref INotice param)
        {
            UpdateData();
        }

        private void UpdateInfo(ref INotice param)
        {
            UpdateData();
        }

        /// <summary>
        /// Needs mProxy and the baby item, and fills the item from the profile proxy. ChildGender
        /// "1" sets IsBoy and any other value clears it. Header is replaced only when the proxy has
        /// one, so an existing picture stays. The course total and reward count are sent, in that
        /// order, as a two-string change notification on the proxy.
        /// </summary>
        private void UpdateData()
        {
            var item = GetItem<BabyItem>("information", "baby_info");

            item.IsLogined = true;
            item.BabyName = this.mProxy.ChildNickName;
            item.IsBoy = this.mProxy.ChildGender == "1";
            item.Age = this.mProxy.AgeRange;

            if (this.mProxy.Header != null)
            {
                item.Header = this.mProxy.Header;
            }

            var user_overview = this.mProxy.UserOverview;
            ApplicationExtensions.DataChanged(this.mProxy, new string[2] { user_overview.course_total.ToString(), user_overview.reward_count.ToString() });
            item.SetItemCallback(7, OnSetItemCallback);
            this.GetBlock("quit").IsVisable = true;
        }

        /// <summary>
        /// Logs an analytics event, then opens the child page and passes this panel along.
        /// </summary>
        private void OnSetItemCallback()
        {
            this.mTalkingDataSDK.OnEvent("修改资料");
            ViewLoader.CheckUpdateAndOpenView(ChildPageArg.Create(), "ui_children_page", "ChildPage", this);
        }

        /// <summary>
        /// Each SetItemCallback pairs a block key name and an item key name with a handler; pairs
        /// that are not found are skipped without error. The baby item gets two handlers on
        /// different callback slots. The about-us item opens its nested entries through its
        /// onOpenOtherItems event instead of a tap callback.
        /// </summary>
        private void InitItemCallback(IParentConfig config)
        {
            SetItemCallback("information", "baby_info", BabyInfo, 9);
            SetItemCallback("information", "baby_info", GoToCoursePage, 6);
            SetItemCallback("share_love", "invite_friends", InviteFriend);
            SetItemCallback("share_love", "give_score", GiveScore);
            SetItemCallback("information", "gift_record", GiftRecord);
            SetItemCallback("information", "message_notify", MessageNotify);
            SetItemCallback("information", "redeem_code", RedeemCode);
            SetItemCallback("information", "follow_work", FollowWork);
            SetItemCallback("information", "clean_catch", CleanCatch);
            SetItemCallback("information", "signin_record", SignInRecord);
            SetItemCallback("information", "my_english_song", MyChildrenSong);
            SetItemCallback("about_us", "about_littleo", AboutLittleO);
            SetItemCallback("about_us", "children_privacy", ChildPrivacy);
            SetItemCallback("about_us", "user_privacy", UserPrivacy);
            SetItemCallback("about_us", "service_promise", ServicePrivacy);
            SetItemCallback("about_us", "feedback", Feedback);
            // Sign-out first shows a confirmation alert, which passes its result string to
            // SignOut.
            SetItemCallback("quit", "sign_out", () => { UIUtils.OpenAlert("", "退出登录?", SignOut); });

            var musicSetting = GetItem<MusicItem>("fun_setting", "music_setting");
            musicSetting.MusicValue = this.mPlayer.PlayerInfo.music_vol;
            musicSetting.EffectValue = this.mPlayer.PlayerInfo.sound_vol;
            musicSetting.SetSliderCallBack(0, SetMusicVol);
            musicSetting.SetSliderCallBack(1, SetSoundVol);

            // Refreshes the logged-in data whenever notice 2068 is dispatched; OnDestroy
            // unregisters it.
            NoticeManager.Instance.Register(2068, UpdateChildData);
            var aboutUs = GetItem("about_us", "about_us");
            aboutUs.onOpenOtherItems += AboutUs;
        }

        private void BabyInfo()
        {
            ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
        }

        private void GoToCoursePage()
        {
            ViewLoader.CheckUpdateAndOpenView(UIHourDetailedArg.Create(), "ui_shop_page", "HourDetailedPage");
        }

        /// <summary>
        /// If the message item exists, asks a pooled MailListNotice for the mail list and lets
        /// CheckHasNewMail set the item's tip.
        /// </summary>
        public void CheckNewEmail()
        {
            CommonItem item = GetItem<CommonItem>("information", "message_notify");

            if (item == null)
                return;

            Pooling<MailListNotice>.From(null).SendGetMailList(CheckHasNewMail);
        }

        /// <summary>
        /// Shows the "New" tip as soon as any mail's is_accept is not 1, and hides it otherwise.
        /// For example, values 1 then 0 show the tip at the second mail, and an empty list hides
        /// it.
        /// </summary>
        private void CheckHasNewMail(JSONObject mails)
        {
            CommonItem item = GetItem<CommonItem>("information", "message_notify");
            if (mails.Count <= 0)
                item.SetTipsState(false, "New");

            for (int i = 0; i < mails.Count; i++)
            {
                if (mails[i].GetIntValue("is_accept") != 1)
                {
                    item.SetTipsState(true, "New");
                    return;
                }
            }

            item.SetTipsState(false, "New");
        }

        /// <summary>
        /// Continues only when the alert's select_code is positive, then dispatches the sign-out
        /// notice without UI. The panel itself is updated by AfterSignOut when the signed-out
        /// notice arrives.
        /// </summary>
        private void SignOut(string result)
        {
            var json = JSONObject.Create(result, -2, false, false);
            if (json.GetIntValue("select_code") <= 0)
                return;

            MethodParmsExtensions.VarEnd<INotice>("SignOutWithoutUI", "Notice", null, false);
        }

        /// <summary>
        /// Registered through this attribute and through IOCExtensions.AddNotices in Init. Returns
        /// the panel to the same state Init sets when no user is logged in: the quit block is
        /// hidden and the baby item is marked as logged out.
        /// </summary>
        [RegisterNotification(ProfileContainer.NOTICE_SIGNED_OUT, false, 4)]
        private void AfterSignOut(ref INotice param)
        {
            NoticeManagerExtensions.Dispatch(3096, false);
            GetBlock("quit").IsVisable = false;
            var item = GetItem<BabyItem>("information", "baby_info");
            item.IsLogined = false;
        }

        private void Feedback()
        {
            ViewLoader.CheckUpdateAndOpenView(UIArg.CreateArg("FeedbackPage", Consts.GetUIABName("ui_feedback_page")), "ui_feedback_page", "FeedbackPage");
        }

        private void ServicePrivacy()
        {
            ViewLoader.CheckUpdateAndOpenView(AgreementArg.Create(AgreementType.Service), "ui_agreement_page", "AgreementPage");
        }

        private void MyChildrenSong()
        {
            UIUtils.OpenMessageBox(" ", "儿歌作品正在对接中.....");
        }

        private void SignInRecord()
        {
            ViewLoader.CheckUpdateAndOpenView(UIArg.CreateArg("GrowthRecordPage", Consts.GetUIABName("ui_growth_record_page")), "ui_growth_record_page", "GrowthRecordPage");
        }

        private void ChildPrivacy()
        {
            ViewLoader.CheckUpdateAndOpenView(AgreementArg.Create(AgreementType.Privacy), "ui_agreement_page", "AgreementPage");
        }

        private void UserPrivacy()
        {
            ViewLoader.CheckUpdateAndOpenView(AgreementArg.Create(AgreementType.User), "ui_agreement_page", "AgreementPage");
        }

        private void AboutLittleO()
        {
            ViewLoader.CheckUpdateAndOpenView(AboutUsArg.Create(), "ui_about_us_page", "AboutUsPage", this);
        }

        /// <summary>
        /// Pins the content rect to its parent's top edge at the view height, then lays the nested
        /// entries down it. Each entry's y is half the view height minus the running height
        /// including that entry, with one item offset added after each entry. For example, view
        /// 1000, heights 100 and 100 and offset 20 place the entries at 400 and 280. Finally it
        /// sets the title, hides this panel and logs an event.
        /// </summary>
        private void AboutUs(IItemEntry[] entries)
        {
            if (this.mContentRect == null)
                return;

            this.mContentRect.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, this.mViewHeight);
            float height = 0;

            for (int i = 0; i < entries.Length; i++)
            {
                height += entries[i].ItemHeight;
                entries[i].Parent = this.mContentRect;
                entries[i].IsVisable = true;
                entries[i].Position2D = new Vector2(0, this.mViewHeight / 2 - height);
                height += this.m_ItemOffset;
            }

            onSetTitle?.Invoke("关于我们");
            this.Visable = false;
            this.mTalkingDataSDK.OnEvent("关于我们");
        }

        /// <summary>
        /// Undoes AboutUs when the panel is shown again, by hiding every nested about-us entry.
        /// </summary>
        protected override void WhenVisable()
        {
            var other = GetItem("about_us", "about_us").GetAllOtherItems();

            foreach (var item in other)
            {
                item.IsVisable = false;
            }
        }

        /// <summary>
        /// Logs an event and asks for confirmation first; the alert's result string is passed to
        /// DeleteCache.
        /// </summary>
        private void CleanCatch()
        {
            this.mTalkingDataSDK.OnEvent("清理缓存");
            UIUtils.OpenAlert("", "清理视频、音频、图片等资源的相关缓存数据", "取消", "确定", DeleteCache, AlerStyle.UIAlertActionStyleCancel, AlerStyle.UIAlertActionStyleDestructive);
        }

        /// <summary>
        /// Acts only on a positive select_code. Clears the records of the downloaded resources and
        /// their versions first, then deletes every file and folder under persistentDataPath, which
        /// holds only those resources (the player's data is kept in PlayerPrefs).
        /// </summary>
        private void DeleteCache(string s)
        {
            var json = JSONObject.Create(s);
            if (json.GetIntValue("select_code") <= 0)
                return;

            // Cache records are cleared and saved before any file is removed, so if a deletion
            // throws, the saved data no longer points at the resources.
            this.mPlayer.ResCachesInfo.ResetCachedPrivRes();
            this.mPlayer.PlayerInfo.res_dirs.Clear();
            this.mPlayer.PlayerInfo.res_versions.Clear();
            this.mPlayer.Save();

            string[] files = Directory.GetFiles(Application.persistentDataPath);

            if (files != null)
            {

                for (int i = 0; i < files.Length; i++)
                {
                    File.Delete(files[i]);
                }
            }

            // Directories are deleted recursively, after the top-level files have been deleted.
            string[] dir = Directory.GetDirectories(Application.persistentDataPath);

            if (dir != null)
            {
                for (int i = 0; i < dir.Length; i++)
                {
                    Directory.Delete(dir[i], true);
                }
            }
        }

        private void FollowWork()
        {
            UIUtils.OpenMessageBox(" ", "跟读作品正在对接中.....");
        }

        private void RedeemCode()
        {

        }

        /// <summary>
        /// Logs an analytics event, then opens the mail page with a null argument.
        /// </summary>
        private void MessageNotify()
        {
            this.mTalkingDataSDK.OnEvent("消息通知");
            ViewLoader.CheckUpdateAndOpenView(MailPageArg.CreateArg(null), "ui_message_mail_page", "MailPage");
        }

        private void GiftRecord()
        {

        }

        private void GiveScore()
        {
            ViewLoader.CheckUpdateAndOpenView(GiveUsScoreArg.Create(), "ui_givescore_page", "GiveUsScorePage");
        }

        private void InviteFriend()
        {
            ViewLoader.CheckUpdateAndOpenView(AppShareArg.Create(), "ui_app_share_page", "AppSharePage", this);
        }

        /// <summary>
        /// Ignores empty names and a null callback, and the null-conditional call skips an item
        /// that GetItem does not find. The index selects the item's callback slot and defaults to
        /// 0.
        /// </summary>
        private void SetItemCallback(string blockName, string itemName, UnityAction callback, int index = 0)
        {
            if (string.IsNullOrEmpty(blockName) || string.IsNullOrEmpty(itemName) || callback == null)
                return;

            var item = GetItem(blockName, itemName);
            item?.SetItemCallback(index, callback);
        }
    }
}
