using Jalnera.Framework.Interfaces;
using System;

namespace Jalnera.Framework.Cores.Notices
{
    /// <summary>
    /// The sound notice: asks the sound container, by name, to play a clip. Pooled; it may go back to
    /// the pool as soon as PlayAudio returns.
    /// </summary>
    public class SoundNotice : Notice, ISoundNotice
    {
        /// <summary>
        /// Plays the active clip of that name after interval seconds: a BGM always loops on the one
        /// BGM source, another sound on a source of its own, and onComplete runs when a sound that
        /// does not loop ends.
        /// </summary>
        public void PlayAudio(string audioName, bool isBGM = false, Action onComplete = null, float volume = 1f, float interval = 0f, bool isLoop = false)
        {
            "PlayAudio".Var(audioName).Var(isBGM).Var(onComplete).Var(volume).Var(interval).Var(isLoop).VarEnd<ISoundNotice>(string.Empty, this, false);
        }
    }
}
