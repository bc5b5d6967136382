/*
 * Owned-products provider selected when the configuration chooses the account setting.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Core.IAP.JalleviaOwningProductsProvider
{
    public class AccountProductsProvider : IOwningProductsProvider
    {
        public List<Product> Products { get; }
    }
}
