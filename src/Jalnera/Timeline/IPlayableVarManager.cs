namespace Jalnera.Timeline
{
    /// <summary>
    /// Named variables shared by a timeline's clips and blocks.
    /// </summary>
    public interface IPlayableVarManager
    {
        /// <summary>
        /// The variable of that name, or null.
        /// </summary>
        PlayableVar GetPlayableVar(string key);
        void SetIntValue(string key, int value);
        void SetFloatValue(string key, float value);
        void SetBoolValue(string key, bool value);
    }
}
