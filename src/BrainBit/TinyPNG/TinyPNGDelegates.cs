/*
 * Declares two callback types: one with no arguments, and one that receives a TinyPngThread.
 */
namespace BrainBit.TinyPNG
{
    public delegate void TinyPNGCallback();

    public delegate void TinyPNGThreadCallback(TinyPngThread thread);
}
