/*
 * Runs an expiry date check and returns no value.
 */
namespace Core.IAP.ProductValidators
{
    public interface IPremiumValidator
    {
        void ValidateExpiredDate();
    }
}
