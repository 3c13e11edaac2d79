using System;

namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// One unit of a queue: Commit starts it, and it calls OnNextUnit (QueueNext) when the queue may
    /// go on.
    /// </summary>
    public interface IQueueExecuter : IDispose
    {
        int QueueSize { get; }
        QueueNextUnit OnNextUnit { get; set; }
        QueueUnitCompleted OnUnitCompleted { get; set; }
        QueueUnitExecuted OnUnitExecuted { get; set; }
        Action ActionUnit { get; set; }
        MethodElement MethodUnit { get; set; }
        void Commit();
        void QueueNext();
    }
}
