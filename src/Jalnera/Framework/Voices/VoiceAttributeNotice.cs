using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Framework.Voices
{
    /// <summary>
    /// The start of a voice recording, with what the recording is of.
    /// </summary>
    public class VoiceAttributeNotice : Notice
    {
    }
}
