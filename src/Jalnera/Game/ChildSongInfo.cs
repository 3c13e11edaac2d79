using System;
using System.Collections.Generic;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A children's song, a row of the song config (the table "en_child_song_config" of its bundle):
    /// its id, name and mode (the list it is in), the view that plays it (view, in the bundle view_ab),
    /// and its lyrics. Its sounds are in the bundle SoundsAB.
    /// </summary>
    [Serializable]
    public class ChildSongInfo
    {
        public const string CONFIG_AB = "en_child_song_config/en_child_song_config.ab";

        public int id;
        public string song_name;
        public int mode;
        public string view;
        public string view_ab;
        public LyricsInfo[] lyrics;

        /// <summary>
        /// The bundle of its sounds: the song "song_ID", the instruments' tracks "song_ID_1"... and the
        /// background "song_ID_12".
        /// </summary>
        public string SoundsAB
        {
            get { return "en_children_songs/song_" + id + ".ab"; }
        }

        /// <summary>
        /// The songs of the config, in its order; none while its bundle is not loaded.
        /// </summary>
        public static List<ChildSongInfo> GetSongs()
        {
            var songs = new List<ChildSongInfo>();
            TextAsset table = Singletons<AssetBundlesManager>.Instance.GetAsset<TextAsset>(CONFIG_AB, "en_child_song_config");
            JSONObject rows = table == null ? null : JSONObject.Create(table.text);
            for (int i = 0; rows && i < rows.Count; i++)
                songs.Add(JsonUtility.FromJson<ChildSongInfo>(rows[i].ToString()));
            return songs;
        }
    }
}
