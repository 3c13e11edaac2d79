/*
 * The handler that is told of an executed unit and given that unit.
 */
namespace Jalnera.Framework.Interfaces
{
    public delegate void QueueUnitExecuted(IQueueExecuter unit);
}
