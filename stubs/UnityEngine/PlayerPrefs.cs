// Stand-in for Unity's PlayerPrefs: values by key, kept in a JSON file in a folder of their own (the
// setting GAME_PLAYER_PREFS, see README), not under persistentDataPath, as on a device. A value set
// is written at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("GAME_PLAYER_PREFS") ?? Path.Combine(Path.GetTempPath(), "game-player-prefs");
                Directory.CreateDirectory(path);
                return Path.Combine(path, "player_prefs.json");
            }
        }

        static Dictionary<string, JsonElement> Read()
        {
            string file = FilePath;
            return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file)) : new Dictionary<string, JsonElement>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out var value) ? value.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Read().TryGetValue(key, out var value) ? value.GetString() : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            var values = Read();
            values[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }
    }
}
