using System.Collections.Generic;
using Jalnera.Commons;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// A mini-game's data: its config tables (by id, as DataManager holds them; each also under
    /// ("configs", its id)) and its own values by category and key.
    /// </summary>
    public class GameData : IDispose
    {
        private KeyValueList<string, ValueObject> mValues = new KeyValueList<string, ValueObject>();

        public Dictionary<int, ModelConfigBase> ConfigDict { get; } = new Dictionary<int, ModelConfigBase>();

        public void InitConfs(List<int> configs)
        {
            foreach (int id in configs)
            {
                ConfigDict[id] = Singletons<DataManager>.Instance.GetTabelModel(id);
                SetValue("configs", id.ToString(), new ValueObject(id));
            }
        }

        /// <summary>
        /// The cell of the table's row and column, as text (null when missing).
        /// </summary>
        public ValueObject GetConfValue(int confName, string row, string col)
        {
            string value = null;
            ModelConfigBase table;
            if (ConfigDict.TryGetValue(confName, out table) && table != null)
                table.GetValue(ref value, row, col);
            return new ValueObject(value);
        }

        public ValueObject GetValue(string categ, string key)
        {
            return mValues[categ + "/" + key];
        }

        public void SetValue(string categ, string key, ValueObject val)
        {
            mValues[categ + "/" + key] = val;
        }

        public void Dispose()
        {
            ConfigDict.Clear();
            mValues.Clear();
        }
    }
}
