using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The open argument of the give-us-a-score page.
    /// </summary>
    public class GiveUsScoreArg : UIArg
    {
        public static GiveUsScoreArg Create()
        {
            return Pooling<GiveUsScoreArg>.From();
        }
    }
}
