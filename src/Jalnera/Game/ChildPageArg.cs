using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The open argument of the child page.
    /// </summary>
    public class ChildPageArg : UIArg
    {
        public static ChildPageArg Create()
        {
            return Pooling<ChildPageArg>.From();
        }
    }
}
