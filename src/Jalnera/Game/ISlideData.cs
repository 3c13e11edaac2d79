namespace Jalnera.Game
{
    /// <summary>
    /// The data a slide view binds to its units.
    /// </summary>
    public interface ISlideData
    {
    }
}
