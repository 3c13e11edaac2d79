namespace Jalnera.Applications.ProjectEvents
{
    /// <summary>
    /// The offers that pay cash back.
    /// </summary>
    public enum PurchaseCashBackActID
    {
        FirstBuy = 9
    }
}
