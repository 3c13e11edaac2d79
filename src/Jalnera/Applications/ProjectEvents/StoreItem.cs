namespace Jalnera.Applications.ProjectEvents
{
    /// <summary>
    /// An offer of the store: its activity, lessons, sales and price.
    /// </summary>
    public class StoreItem
    {
        public int ActivityId;
        public int Num;
        public string SaleNum;
        public float OriginalPrice;
    }
}
