using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// The player's data on this device, kept in PlayerPrefs (out of reach of clearing the cache in the
    /// app's writable folder) and read back at the next start.
    /// </summary>
    public class PlayerLocalData : Singletons<PlayerLocalData>
    {
        private const string PREFS_KEY = "player_local_data";

        /// <summary>
        /// The versions the app was packed with.
        /// </summary>
        private ResVersionConfig mPackedVersions = new ResVersionConfig();

        public PlayerLocalData()
        {
            string json = PlayerPrefs.GetString(PREFS_KEY);
            PlayerInfo = json.Length > 0 ? JsonUtility.FromJson<PlayerInfo>(json) : new PlayerInfo();
        }

        public PlayerInfo PlayerInfo { get; private set; }

        /// <summary>
        /// The records of the player's own (downloaded) resources.
        /// </summary>
        public ResCachesInfo ResCachesInfo
        {
            get { return new ResCachesInfo(PlayerInfo.priv_res); }
        }

        /// <summary>
        /// True while the player holds a login token.
        /// </summary>
        public bool IsLogined
        {
            get { return !string.IsNullOrEmpty(PlayerInfo.access_token); }
        }

        /// <summary>
        /// The version of the resource at that path that the app holds: the one of its loaded update,
        /// else (with isSucc 0) the packed one, else the default.
        /// </summary>
        public string GetResVersionFromLocal(string dir, out int isSucc, string defaultVersion)
        {
            int index = PlayerInfo.res_dirs.IndexOf(dir);
            isSucc = index < 0 ? 0 : 1;
            if (index >= 0)
                return PlayerInfo.res_versions[index];
            ResVersion packed = mPackedVersions.versions.Find(v => v.dir == dir);
            return packed != null ? packed.version_code : defaultVersion;
        }

        /// <summary>
        /// Records the version of a loaded update as the one the app holds, and saves.
        /// </summary>
        public void SetResVersion(IResVersionInfo info)
        {
            int index = PlayerInfo.res_dirs.IndexOf(info.ResourceDir);
            if (index < 0)
            {
                PlayerInfo.res_dirs.Add(info.ResourceDir);
                PlayerInfo.res_versions.Add(info.VersionCode);
            }
            else
            {
                PlayerInfo.res_versions[index] = info.VersionCode;
            }
            Save();
        }

        /// <summary>
        /// Records a resource as the player's own (downloaded), by its private key.
        /// </summary>
        public void AddResToPriv(ref string key)
        {
            if (!PlayerInfo.priv_res.Contains(key))
                PlayerInfo.priv_res.Add(key);
        }

        public bool HasPrivRes(ref IResVersionInfo info)
        {
            return PlayerInfo.priv_res.Contains(PathUtils.GetResVersionPrivKey(info.IsConfigFile, info.ResourceName));
        }

        public void RemovePrivRes(string key)
        {
            PlayerInfo.priv_res.Remove(key);
        }

        public void Save()
        {
            PlayerPrefs.SetString(PREFS_KEY, JsonUtility.ToJson(PlayerInfo));
        }

        /// <summary>
        /// Forgets the user (the login, the user's id and the lesson level chosen), keeps the device's
        /// settings, saves, then runs onCleaned.
        /// </summary>
        public void CleanUserInfos(Action onCleaned)
        {
            PlayerInfo.access_token = null;
            PlayerInfo.user_id = null;
            PlayerInfo.lesson_level_selected = 0;
            Save();
            onCleaned?.Invoke();
        }
    }
}
