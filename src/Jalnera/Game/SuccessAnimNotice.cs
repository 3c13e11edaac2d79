using System;
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    /// <summary>
    /// Plays a game's success animation: the notice NoticeName.SuccessAnim with the stars won, and
    /// whether it was a trial.
    /// </summary>
    public class SuccessAnimNotice : Notice
    {
        public Action OnFinish;
        public bool IsSkip;
        public int Star;
        public bool IsExperience;
        public int GameType;

        public void PlaySuccessAnim(Action onFinish, bool isSkip, int star, bool isExperience, int gameType)
        {
            OnFinish = onFinish;
            IsSkip = isSkip;
            Star = star;
            IsExperience = isExperience;
            GameType = gameType;
            this.Send(NoticeName.SuccessAnim, false);
        }

        protected override void Purge()
        {
            base.Purge();
            OnFinish = null;
        }
    }
}
