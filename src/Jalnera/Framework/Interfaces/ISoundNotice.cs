namespace Jalnera.Framework.Interfaces
{
    /// <summary>
    /// The pooled notice the sound handlers (PlayAudio, StopAudio, StopBGM, ActiveAudioList,
    /// DeactiveAudioList) are appointed with; their arguments come by name (MethodParmsExtensions).
    /// </summary>
    public interface ISoundNotice : INotice, IPoolItem
    {
    }
}
