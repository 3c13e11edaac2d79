using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// The shop.
    /// </summary>
    public class ShopPage : UIPage
    {
    }
}
