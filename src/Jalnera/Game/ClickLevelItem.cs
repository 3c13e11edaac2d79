namespace Jalnera.Game
{
    /// <summary>
    /// A level card was tapped.
    /// </summary>
    public delegate void ClickLevelItem(int levelID);
}
