namespace BrainBit.TinyPNG
{
    /// <summary>
    /// A worker of the TinyPNG image compression (an editor tool); the callbacks it raises
    /// (TinyPNGThreadCallback) are handed the worker itself.
    /// </summary>
    public class TinyPngThread
    {
    }
}
