using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The children's songs' screen (ui_children_song), over the main screen, whose top bar hides.
    /// Opened in a song mode, it lists the songs of that mode from the song config (in m_SongList, an
    /// item of ui_children_song_list_menu each, named after the song's id, that opens the song's view);
    /// opened from a lesson, it shows the opening (m_Opening) and, for a trial lesson, the trial mark
    /// (m_Trial). Its back button leaves the songs: their views are released, their bundles unloaded,
    /// and the app goes back to the main screen.
    /// </summary>
    public class ChildrenSongPage : UIPage
    {
        public const string NAME = "ChildrenSongPage";
        public const string AB = "ui_children_song";
        public const string MODE = "mode";
        public const string OPENING = "opening";
        private const string ITEMS_AB = "ui/ui_children_song_list_menu.ab";
        private static readonly string[] VIEWS = { "ChildrenSongAlphabet", "ChildrenSongAnimal", "ChildrenSongAdmire", NAME };
        private static readonly string[] ABS = { "ui/ui_children_song.ab", ITEMS_AB, "ui/ui_children_song_alphabet.ab", "ui/ui_children_song_animal.ab", ChildSongInfo.CONFIG_AB };

        [SerializeField]
        private Transform m_SongList;
        [SerializeField]
        private GameObject m_Trial;
        [SerializeField]
        private GameObject m_Opening;

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            "SetTopicsVisible".Var(false).VarEnd<INotice>("Notice", null, false);
            string[] args = ((UIArg)arg).UIStringParams;
            bool isOpening = args[0] == OPENING;
            m_Opening.SetActive(isOpening);
            m_Trial.SetActive(isOpening && bool.Parse(args[1]));
            m_SongList.gameObject.SetActive(!isOpening);
            if (!isOpening)
                ShowSongs(int.Parse(args[1]));
        }

        private void ShowSongs(int mode)
        {
            GameObject prefab = Singletons<AssetBundlesManager>.Instance.GetAsset<GameObject>(ITEMS_AB, "ChildrenSongItem");
            foreach (var song in ChildSongInfo.GetSongs())
            {
                if (song.mode != mode)
                    continue;
                GameObject item = Instantiate(prefab, m_SongList, false);
                item.name = song.id.ToString();
                item.GetComponentInChildren<Text>().text = song.song_name;
                item.GetComponent<Button>().onClick.AddListener(() => OpenSong(song));
            }
        }

        private static void OpenSong(ChildSongInfo song)
        {
            UIArg arg = UIArg.CreateArg(song.view, Consts.GetUIABName(song.view_ab, true)).SetUIStringParmas(song.id.ToString());
            ViewLoader.CheckUpdateAndOpenView(arg, song.view_ab, song.view);
        }

        protected override void BeforePageClose()
        {
            UIManager manager = UIService<UIManager>.Instance;
            foreach (var view in VIEWS)
                if (manager.GetView<UIPanel>(view, false) != null)
                    manager.ReleaseUI(view);
            foreach (var ab in ABS)
                Singletons<AssetBundlesManager>.Instance.UnloadAB(ab, true);
            FinessECS.SearchComponent<AppFSMComponent>(GameLauncher.APP_FSM).StateName = (int)EnumApplicationState.MainestPage;
        }
    }
}
