using System;

namespace Jalnera.AppointerIOC.Attributes
{
    /// <summary>
    /// The order a container starts in: a higher priority starts first.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ContainerInitPriority : Attribute
    {
        public ContainerInitPriority(int priority)
        {
            Priority = priority;
        }

        public int Priority { get; private set; }
    }
}
