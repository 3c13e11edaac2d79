namespace Jalnera.Applications.UI
{
    /// <summary>
    /// The callbacks of a parts effect (IPartsEffect.EffectCallbacks). Nothing reads them yet, so it
    /// holds none.
    /// </summary>
    public class TransformEffectCallbacks
    {
    }
}
