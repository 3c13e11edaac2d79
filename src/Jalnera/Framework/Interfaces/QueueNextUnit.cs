/*
 * A unit calls this so that its queue can start the next unit.
 */
namespace Jalnera.Framework.Interfaces
{
    public delegate void QueueNextUnit(IQueueExecuter unit);
}
