/*
 * Serializable record that PlayerLocalData saves as JSON in PlayerPrefs.
 */
using System;
using System.Collections.Generic;

namespace Jalnera.Game
{
    /// <summary>
    /// What the app keeps of its player on this device.
    /// </summary>
    [Serializable]
    public class PlayerInfo
    {
        public string access_token;
        public string user_id;
        public int lesson_level_selected;
        public List<int> learned_lessons = new List<int>();
        public List<string> seen_word_cards = new List<string>();
        public float music_vol = 1f;
        public float sound_vol = 1f;
        /// <summary>
        /// res_dirs and res_versions run in parallel: the version at an index belongs to the dir at
        /// the same index.
        /// </summary>
        public List<string> res_dirs = new List<string>();
        public List<string> res_versions = new List<string>();
        public List<string> priv_res = new List<string>();
    }
}
