using System;

namespace Jalnera.Game
{
    /// <summary>
    /// A game's music for each theme.
    /// </summary>
    [Serializable]
    public class GameThemeBGM
    {
        public string farmBGM;
        public string MagicBGM;
        public string SeaBGM;
        public string ZooBGM;
    }
}
