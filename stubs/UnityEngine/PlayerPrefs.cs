// Stand-in for Unity's PlayerPrefs: values by key, kept in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "player_prefs.json"); } }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string file = FilePath;
            var values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(file)) : new Dictionary<string, int>();
            return values.TryGetValue(key, out int value) ? value : defaultValue;
        }
    }
}
