/*
 * Keeps owned products in an in-memory list that starts empty on construction and is not
 * persisted.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace Core.IAP.JalleviaOwningProductsProvider
{
    public class LocalOwningProductsProvider : IOwningProductsProvider
    {
        public List<Product> Products { get; }
        
        public LocalOwningProductsProvider ()
        {
            this.Products = new List<Product>();
        }
    }
}
