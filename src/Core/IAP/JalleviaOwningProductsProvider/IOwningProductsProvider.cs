/*
 * Supplies a list of Unity IAP Product objects through a read-only property.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Core.IAP.JalleviaOwningProductsProvider
{
    public interface IOwningProductsProvider
    {
        List<Product> Products { get; }
    }
}
