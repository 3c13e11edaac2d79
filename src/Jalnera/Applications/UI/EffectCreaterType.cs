namespace Jalnera.Applications.UI
{
    /// <summary>
    /// What a UIEffectComponent changes: the RectTransform's sizeDelta or its anchoredPosition.
    /// </summary>
    public enum EffectCreaterType
    {
        RectSize,
        RectPosition
    }
}
