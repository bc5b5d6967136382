/*
 * Looks up an abstract product by its string product id.
 */
using Core.IAP.Products;

namespace Core.IAP.JalleviaProductsProviders
{
    public interface IJalleviaProductsProvider
    {
        AbstractJalleviaProduct GetProduct(string productId);
    }
}
