using Jalnera.Framework.Cores.Notices;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A sound of the song play-along changed: the source that plays now, whether it replaced the
    /// role's own sound (an instrument was swapped in), and whether it is the song's background.
    /// </summary>
    public class InstrumentSongNotice : Notice
    {
        public AudioSource audioSource;
        public bool IsChangedSound;
        public bool IsBg;
    }
}
