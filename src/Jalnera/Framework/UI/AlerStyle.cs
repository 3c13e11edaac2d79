namespace Jalnera.Framework.UI
{
    /// <summary>
    /// The look of an alert's button.
    /// </summary>
    public enum AlerStyle
    {
        UIAlertActionStyleCancel = 1,
        UIAlertActionStyleDestructive = 2
    }
}
