using System;
using UnityEngine;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// A rect effect's values: a RectTransform's position or size goes from start to end.
    /// </summary>
    [Serializable]
    public class RectEffectInfo : EffectInfo
    {
        public Vector2 start;
        public Vector2 end;
    }
}
