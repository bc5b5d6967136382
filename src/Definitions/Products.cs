/*
 * Holds the product identifier string for the premium subscription.
 */
namespace Definitions
{
    public static class Products
    {
        public const string JALLEVIA_SUBSCRIPTION_PREMIUM_PRODUCT_ID = "Jallevia_subscription";
    }
}
