using System;

namespace Jalnera.Timeline
{
    /// <summary>
    /// Marks the field of a function block that holds its command (the notice it sends).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class PlayableBlockCmdAttribute : Attribute
    {
    }
}
