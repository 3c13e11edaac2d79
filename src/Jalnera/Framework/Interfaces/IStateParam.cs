namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// What a state is entered with.
    /// </summary>
    public interface IStateParam
    {
    }
}
