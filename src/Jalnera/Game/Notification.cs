namespace Jalnera.Game
{
    /// <summary>
    /// The notices that the data proxies send to their observers.
    /// </summary>
    public enum Notification
    {
        USER_SWTCH_TOPICS = 410,
        LESSON_SETTING_CHANGE = 411
    }
}
