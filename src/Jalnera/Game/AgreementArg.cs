using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The open argument of the agreement page: which agreement it shows.
    /// </summary>
    public class AgreementArg : UIArg
    {
        public AgreementType Type { get; private set; }

        public static AgreementArg Create(AgreementType type)
        {
            AgreementArg arg = Pooling<AgreementArg>.From();
            arg.Type = type;
            return arg;
        }
    }
}
