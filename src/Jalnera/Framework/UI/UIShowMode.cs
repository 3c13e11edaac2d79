namespace Jalnera.Framework.UI
{
    /// <summary>
    /// How a view takes a second open while it is open: Normal keeps it as it is, PopUp brings it to
    /// the top and opens it again with the new argument.
    /// </summary>
    public enum UIShowMode
    {
        Normal = 0,
        PopUp = 1
    }
}
