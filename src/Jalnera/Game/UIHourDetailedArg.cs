using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The open argument of the lesson-hours page.
    /// </summary>
    public class UIHourDetailedArg : UIArg
    {
        public static UIHourDetailedArg Create()
        {
            return Pooling<UIHourDetailedArg>.From();
        }
    }
}
