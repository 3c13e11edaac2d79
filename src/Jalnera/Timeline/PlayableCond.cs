using System;

namespace Jalnera.Timeline
{
    /// <summary>
    /// A condition on a timeline variable: it holds when the variable of that name has the
    /// condition's value of the variable's type.
    /// </summary>
    [Serializable]
    public class PlayableCond
    {
        public string name;
        public int intValue;
        public float floatValue;
        public bool boolValue;

        /// <summary>
        /// False when the manager has no variable of that name.
        /// </summary>
        public bool IsMet(IPlayableVarManager vars)
        {
            var v = vars.GetPlayableVar(name);
            if (v == null)
                return false;
            switch (v.type)
            {
                case PlayableVarType.Int: return v.intValue == intValue;
                case PlayableVarType.Float: return v.floatValue == floatValue;
                default: return v.boolValue == boolValue;
            }
        }
    }
}
