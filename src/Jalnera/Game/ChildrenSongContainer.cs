using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The children's songs' requests: a song mode is selected ("SetSelectedSongMode": the songs of
    /// that mode are listed), or a lesson opens the songs ("ShowOpeningPage", with whether the lesson
    /// is a trial: the opening shows). Either opens ChildrenSongPage with it.
    /// </summary>
    public class ChildrenSongContainer : ContainerIOC
    {
        public override void Finish()
        {
            base.Finish();
            SetAppoint<IValueHolder<int>>(this, SetSelectedSongMode);
            SetAppoint<IValueHolder<bool>>(this, ShowOpeningPage);
        }

        private void SetSelectedSongMode(ref IValueHolder<int> target)
        {
            OpenSongPage(ChildrenSongPage.MODE, target.GetValue().ToString());
        }

        private void ShowOpeningPage(ref IValueHolder<bool> target)
        {
            OpenSongPage(ChildrenSongPage.OPENING, target.GetValue().ToString());
        }

        private static void OpenSongPage(params string[] args)
        {
            UIArg arg = UIArg.CreateArg(ChildrenSongPage.NAME, Consts.GetUIABName(ChildrenSongPage.AB, true)).SetUIStringParmas(args);
            ViewLoader.CheckUpdateAndOpenView(arg, ChildrenSongPage.AB, ChildrenSongPage.NAME);
        }
    }
}
