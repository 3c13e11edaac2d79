/*
 * Which agreement the agreement page shows, carried by AgreementArg.Type.
 */
namespace Jalnera.Game
{
    public enum AgreementType
    {
        Service,
        Privacy,
        User
    }
}
