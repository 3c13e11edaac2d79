using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The open argument of the share page.
    /// </summary>
    public class AppShareArg : UIArg
    {
        public static AppShareArg Create()
        {
            return Pooling<AppShareArg>.From();
        }
    }
}
