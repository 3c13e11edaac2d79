/*
 * Drives network commands through the net controller using canned server answers. WithAnswer binds
 * a JSON reply to an action path while its callback runs. Ask sends a command and sub pair through
 * a notice and runs six frames. Answer wraps data in the response envelope. The tests cover the
 * app version check, the resource version list and on-demand queries, startup through App.Play,
 * the preload list, and activities. OnVersionsChecked is added as a notice handler and copies each
 * reported resource name into the instance's mChecked list.
 */
using System.Collections.Generic;
using System.Linq;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.App;

namespace Game.Tests
{
    public class NetTests
    {
        /// <summary>
        /// Action paths that WithAnswer matches against outgoing requests.
        /// </summary>
        const string VersionAction = "v1/Version/getAppVersionIsUpdate";
        const string ResAction = "v1/Version/getResourceVersionList";
        /// <summary>
        /// xUnit builds a new instance for each test, so this list starts empty in every test.
        /// </summary>
        readonly List<string> mChecked = new List<string>();

        public NetTests() { App.Start(); }

        static PlayerInfo Player => Singletons<PlayerLocalData>.Instance.PlayerInfo;

        /// <summary>
        /// A null notice is replaced by a plain Notice, for commands whose result the test does not
        /// read.
        /// </summary>
        static void Ask(int command, int sub, Notice notice = null)
        {
            (notice ?? new Notice()).Call(AppStartContainer.NET_CONTROLLER, command, sub);
            Engine.RunFrames(6);
        }

        /// <summary>
        /// For example, Answer("[1]") gives {"ret_code":0,"ret_msg":"","data":[1]}.
        /// </summary>
        static string Answer(string data, int code = 0) => "{\"ret_code\":" + code + ",\"ret_msg\":\"\",\"data\":" + data + "}";

        [RegisterNotification(2036, true)]
        void OnVersionsChecked(ref INotice notice)
        {
            // Appends the resource name of each result, in order.
            mChecked.AddRange(((IResVersionGetNotice)notice).Result.Select(r => r.ResourceName));
        }

        [Fact]
        public void StartUpReachesTheMainScreenWithItsData()
        {
            // The constructor's start is expected to have reached the main screen, with the
            // loading widget closed and a table model loaded.
            Assert.True(UIService<UIManager>.Instance.GetView<MainestPage>("MainestPage", true) != null);
            Assert.False(UIService<UIManager>.Instance.GetView<LoadingWidget>("LoadingWidget", false).IsOpen);
            Assert.NotNull(Singletons<DataManager>.Instance.GetTabelModel(EnMissionCfg.LetterData));
        }

        [Fact]
        public void AppVersionGoesOnSetsReviewModeStopsForAForcedUpdateAndClearsAnExpiredUser()
        {
            int done = 0;
            var check = new ResVersionGetNotice { Completion = () => done++ };
            // An optional update calls the completion and turns IsExamine on. The next answer,
            // with no update, calls it again and turns IsExamine off.
            App.WithAnswer(VersionAction, Answer("{\"is_update\":true,\"force_upgrade\":\"0\",\"version_code\":\"101\"}"), () => Ask(1028, 0, check));
            Assert.Equal(1, done);
            Assert.True(Singletons<LocalsManager>.Instance.IsExamine);
            App.WithAnswer(VersionAction, Answer("{\"is_update\":false,\"version_code\":\"100\"}"), () => Ask(1028, 0, check));
            Assert.Equal(2, done);
            Assert.False(Singletons<LocalsManager>.Instance.IsExamine);

            // A forced update leaves the completion count at 2 and shows a message box instead.
            // Its confirm button logs an OpenURL to the resource_url.
            App.WithAnswer(VersionAction, Answer("{\"is_update\":true,\"force_upgrade\":\"1\",\"version_code\":\"102\",\"resource_url\":\"https://app.store/game\"}"), () => Ask(1028, 0, check));
            Assert.Equal(2, done);
            Assert.Equal("有新版本，请更新", Root.Find("MessageBoxWindow/contentText").GetComponent<Text>().text);
            Assert.Contains("Application.OpenURL: https://app.store/game", App.Output(() => App.Click("MessageBoxWindow/confirmBtn")));

            Player.access_token = "expiring";
            // A 401 envelope is expected to log the player out without calling the completion.
            App.WithAnswer(VersionAction, "{\"ret_code\":401,\"ret_msg\":\"token expired\"}", () => Ask(1028, 0, check));
            Assert.False(Singletons<PlayerLocalData>.Instance.IsLogined);
            Assert.Equal(2, done);
        }

        [Fact]
        public void ResourceVersionsQueueTheOutdatedSkipTheDeletedAndRepeatedAndAnswerOnDemandQueries()
        {
            IOCExtensions.AddNotices(OnVersionsChecked);
            // Seven entries go in. Only ui_icons.ab and ui_lessons_page.ab reach the notice, and
            // the lessons page appears once despite being listed twice. The entries for res,
            // ui_old_page.ab, main_confs.ab and ui_parent_center.ab are not reported.
            // AutoUpdateTotal counts 1.
            string list = "[" + string.Join(",",
                "{\"resource_name\":\"res\",\"resource_dir\":\"AB_Res/res/res\",\"version_code\":\"1\"}",
                "{\"resource_name\":\"ui_icons.ab\",\"resource_dir\":\"AB_Res/res/ui/ui_icons.ab\",\"version_code\":\"3\",\"is_auto_update\":true}",
                "{\"resource_name\":\"ui_lessons_page.ab\",\"resource_dir\":\"AB_Res/res/ui/ui_lessons_page.ab\",\"version_code\":\"3\",\"is_auto_update\":true}",
                "{\"resource_name\":\"ui_lessons_page.ab\",\"resource_dir\":\"AB_Res/res/ui/ui_lessons_page.ab\",\"version_code\":\"1\",\"is_auto_update\":true}",
                "{\"resource_name\":\"ui_old_page.ab\",\"resource_dir\":\"AB_Res/res/ui/ui_old_page.ab\",\"version_code\":\"5\",\"is_auto_update\":true}",
                "{\"resource_name\":\"main_confs.ab\",\"resource_dir\":\"main_confs/main_confs.ab\",\"version_code\":\"1\"}",
                "{\"resource_name\":\"ui_parent_center.ab\",\"resource_dir\":\"AB_Res/res/ui/ui_parent_center.ab\",\"version_code\":\"2\"}") + "]";
            App.WithAnswer(ResAction, Answer(list), () => Ask(1030, 0));
            Assert.Equal(new[] { "ui_icons.ab", "ui_lessons_page.ab" }, mChecked);
            Assert.Equal(1, App.Launcher.GetComponent<ResVersionsCommand>().AutoUpdateTotal);
            // The non-auto-update parent-center entry is recorded under its private key in
            // priv_res.
            Assert.Contains(PathUtils.GetResVersionPrivKey(false, "ui_parent_center.ab"), Player.priv_res);

            var query = new CommonValueNotice<List<SimpleLoaderResItem>, List<IResVersionInfo>>();
            // Sub 6 answers only for names the server listed. main_confs.ab is not marked for
            // dynamic update, ui_parent_center.ab is, and the unlisted ui_unpacked.ab is left out.
            query.SetValue(new List<SimpleLoaderResItem> { new SimpleLoaderResItem(0, "main_confs/main_confs.ab", "main_confs.ab"), new SimpleLoaderResItem(1, "ui/ui_parent_center.ab", "ui/ui_parent_center.ab"), new SimpleLoaderResItem(2, "ui/ui_unpacked.ab", "ui/ui_unpacked.ab") });
            Ask(1030, 6, query);
            Assert.Equal(new[] { "main_confs.ab:False", "ui_parent_center.ab:True" }, query.Result.Select(r => r.ResourceName + ":" + r.IsNeedDynamicUpdate));

            // A 500 envelope shows a retry prompt. The test declines it with cancel.
            App.WithAnswer(ResAction, "{\"ret_code\":500,\"ret_msg\":\"busy\"}", () => Ask(1030, 0));
            Assert.Equal("资源版本获取失败，是否重试？", Root.Find("MessageBoxWindow/contentText").GetComponent<Text>().text);
            App.Click("MessageBoxWindow/cancelBtn");
        }

        [Fact]
        public void AForcedUpdateAtStartShowsTheAlertsText()
        {
            string output = null;
            // Play returns the logged output. The expected text is the message box window with its
            // children indented beneath it.
            App.WithAnswer(VersionAction, Answer("{\"is_update\":true,\"force_upgrade\":\"1\",\"version_code\":\"102\",\"resource_url\":\"https://app.store/game\"}"), () => output = App.Play());
            Assert.Contains("MessageBoxWindow\n  titleText\n  contentText \"有新版本，请更新\"", output);
        }

        [Fact]
        public void AtStartResourcesAtTheirPackedVersionsOrLoadedUpdatesAreNotQueued()
        {
            const string queued = "log: Local versoin is less than server.";
            // A fresh data directory is shared by the three Play calls, so the second and third
            // runs see what earlier runs stored.
            string data = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + System.Guid.NewGuid());
            string packed = Answer("[{\"resource_name\":\"ui_icons.ab\",\"resource_dir\":\"AB_Res/res/ui/ui_icons.ab\",\"version_code\":\"1\",\"is_auto_update\":true}," +
                "{\"resource_name\":\"ui_lessons_page.ab\",\"resource_dir\":\"AB_Res/res/ui/ui_lessons_page.ab\",\"version_code\":\"1\",\"is_auto_update\":true}]");
            // When the server versions match the packed ones, nothing is queued. The default
            // answer then queues two resources, and the third run queues none because those
            // updates are loaded.
            App.WithAnswer(ResAction, packed, () => Assert.DoesNotContain(queued, App.Play(data)));
            Assert.Equal(2, App.Play(data).Split('\n').Count(line => line == queued));
            Assert.DoesNotContain(queued, App.Play(data));
        }

        [Fact]
        public void PreloadListIsLoadedAndKeptWhole()
        {
            var notice = Pooling<PreloadResNotice>.From();
            PreloadItem[] loaded = null;
            // The callback reads notice.Value once the preload list has loaded. RunUntil waits for
            // that.
            notice.GetPreloadRes(loader => loaded = notice.Value);
            Assert.True(Engine.RunUntil(() => loaded != null));
            Assert.Equal("main_confs/main_confs.ab", loaded[0].resName);

            var list = new CommonValueNotice<PreloadItem[]>();
            // No frames run after Call, so this sub is expected to fill the value right away with
            // all 18 entries.
            list.Call(AppStartContainer.NET_CONTROLLER, 1030, ResVersionsCommand.SUB_GET_PRELOAD_RES_LIST);
            Assert.Equal(18, list.Value.Length);
            Assert.Equal("ui/ui_mainest_page.ab", list.Value[17].resName);
        }

        [Fact]
        public void ActivitiesAreCreatedThenListed()
        {
            var results = new List<string>();
            // Records each net result as "sub:ok" for notice 2147.
            NoticeDelegate onResult = (ref INotice n) => results.Add(((INetResultNotice)n).NetSub + ":" + ((INetResultNotice)n).IsOk);
            Singletons<NoticeManager>.Instance.Register(2147, onResult);
            Player.user_id = "u1";
            new ActivityListNotice().SendGetStoreInfo("sign_in");
            Engine.RunFrames(6);
            Ask(1053, NetActivityCommand.SUB_GET_ACTIVITY_LIST);
            Singletons<NoticeManager>.Instance.Unregister(2147, onResult);
            var activities = ApplicationExtensions.GetDataProxy<ProxyApplicatoin>(210).Activities;
            Assert.Equal("sign_in", activities[activities.Count - 1].GetStringValue("activity_type"));
            Assert.Equal("u1", activities[activities.Count - 1].GetStringValue("user_id"));
            // The store-info send reports sub 1 and the list request sub 0, both successful. The
            // newest activity carries the type and the user id that were sent.
            Assert.Equal(new[] { "1:True", "0:True" }, results);
        }
    }
}
