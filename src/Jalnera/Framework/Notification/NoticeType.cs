namespace Jalnera.Framework.Notification
{
    /// <summary>
    /// The notices between the picture-book pages and their books.
    /// </summary>
    public enum NoticeType
    {
        CheckManageCenterOpen = 2012,
        OpenHomeEntranceButton = 2122,
        OpenPicbookHomePage = 2123,
        InitPicbookHomepage = 2133,
        InitPicbookHomedata = 2134,
        FromHourShop = 3213
    }
}
