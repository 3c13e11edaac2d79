/*
 * LoadQueue raises this with itself once it has run out of units.
 */
namespace Jalnera.Framework.Interfaces
{
    public delegate void QueueUnitCompleted(IQueueExecuter unit);
}
