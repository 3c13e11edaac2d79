namespace Jalnera.Game
{
    /// <summary>
    /// The notices that the picture books' voice relay sends.
    /// </summary>
    public enum NoticeID
    {
        TopicPictureStartVoiceNotice = 3301,
        TopicPictureStopVoiceNotice = 3302
    }
}
