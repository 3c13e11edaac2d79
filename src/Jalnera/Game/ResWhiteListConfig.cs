using System;

namespace Jalnera.Game
{
    /// <summary>
    /// The resources let through without a version check; the app lists none.
    /// </summary>
    [Serializable]
    public class ResWhiteListConfig
    {
    }
}
