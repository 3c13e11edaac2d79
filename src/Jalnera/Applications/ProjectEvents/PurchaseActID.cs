/*
 * Numbers the store's lesson offers with explicit values, so reordering or adding members leaves
 * each existing number unchanged.
 */
namespace Jalnera.Applications.ProjectEvents
{
    /// <summary>
    /// The store's lesson offers.
    /// </summary>
    public enum PurchaseActID
    {
        PurchaseGift3Lessons = 1,
        PurchaseGift120Lessons = 2,
        PurchaseGift30Lessons = 3,
        PurchaseGift10Lessons = 4,
        PurchaseGift30GivingLessons = 5,
        PurchaseGift60GivingLessons = 6,
        PurchaseGift10GivingLessons = 7
    }
}
