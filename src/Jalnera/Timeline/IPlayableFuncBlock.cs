using Jalnera.Commons;

namespace Jalnera.Timeline
{
    /// <summary>
    /// A function block of a timeline: started with an action and its parameters, it tells the
    /// timeline when it exits.
    /// </summary>
    public interface IPlayableFuncBlock
    {
        void Startup(string actionName, ValueObject[] paramList = null);
        void Exit();
    }
}
