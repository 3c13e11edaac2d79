namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// The curves a Tween can follow.
    /// </summary>
    public enum EaseType
    {
        Linear = 0,
        EaseInQuad = 1,
        EaseOutQuad = 2,
        EaseInExpo = 3,
        EaseOutExpo = 4
    }
}
