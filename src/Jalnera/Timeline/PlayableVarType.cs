namespace Jalnera.Timeline
{
    /// <summary>
    /// Which value of a PlayableVar is used.
    /// </summary>
    public enum PlayableVarType
    {
        Int,
        Float,
        Bool
    }
}
