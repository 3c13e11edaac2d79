using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// A word-card category: its id, its name and its cards.
    /// </summary>
    public class ClassifyInfoResource : MonoBehaviour
    {
        public int typeID;
        public string typeName;
        public List<CardItemData> classifyList;
    }
}
