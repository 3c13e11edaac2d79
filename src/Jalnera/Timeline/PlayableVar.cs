using System;

namespace Jalnera.Timeline
{
    /// <summary>
    /// A named timeline variable; its type says which of the values it holds.
    /// </summary>
    [Serializable]
    public class PlayableVar
    {
        public string name;
        public PlayableVarType type;
        public int intValue;
        public float floatValue;
        public bool boolValue;
    }
}
