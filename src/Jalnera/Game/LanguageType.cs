/*
 * The two languages a parent center label is read in.
 */
namespace Jalnera.Game
{
    public enum LanguageType
    {
        Chinese,
        English
    }
}
