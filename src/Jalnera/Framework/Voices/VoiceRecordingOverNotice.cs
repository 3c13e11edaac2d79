using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Framework.Voices
{
    /// <summary>
    /// The end of a voice recording.
    /// </summary>
    public class VoiceRecordingOverNotice : Notice
    {
    }
}
