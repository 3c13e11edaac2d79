namespace Jalnera.Game
{
    /// <summary>
    /// The parent center's tables: the root entries, the sections, the entries and their nested
    /// entries, and the labels in both languages.
    /// </summary>
    public interface IParentConfig
    {
        string this[int id, LanguageType type = LanguageType.Chinese] { get; }
        ItemContent GetItemContent(int id);
        ItemContent GetOtherItemContent(int id);
        ParentContent GetParentContent(int id);
        PartContent GetSettingContent(int id);
        IParentConfig Init();
    }
}
