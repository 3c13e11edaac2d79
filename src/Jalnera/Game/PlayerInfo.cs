using System;

namespace Jalnera.Game
{
    /// <summary>
    /// What the app keeps of its player on this device.
    /// </summary>
    [Serializable]
    public class PlayerInfo
    {
        public string access_token;
        public int lesson_level_selected;
        public float music_vol = 1f;
        public float sound_vol = 1f;
    }
}
