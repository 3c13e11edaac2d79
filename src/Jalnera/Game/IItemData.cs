namespace Jalnera.Game
{
    /// <summary>
    /// The data a list item shows.
    /// </summary>
    public interface IItemData
    {
    }
}
