using System;

namespace Jalnera.Game
{
    /// <summary>
    /// The games' client settings: whether they play simulated words (for trying a game alone).
    /// </summary>
    [Serializable]
    public class ClientConfig
    {
        public bool isSimulateWord;
    }
}
