using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Framework.Voices
{
    /// <summary>
    /// The result of a recorded voice.
    /// </summary>
    public class VoiceResultNotice : Notice
    {
    }
}
