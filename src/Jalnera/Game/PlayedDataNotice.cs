/*
 * A Notice that adds no members of its own but carries the IPlayedData type.
 */
using Jalnera.Framework.Cores.Notices;

namespace Jalnera.Game
{
    public class PlayedDataNotice : Notice, IPlayedData
    {
    }
}
