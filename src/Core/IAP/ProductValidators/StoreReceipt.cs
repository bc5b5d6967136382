/*
 * Serializable wrapper carrying a receipt string, set once by the constructor.
 */
using System;

namespace Core.IAP.ProductValidators
{
    [Serializable]
    public class StoreReceipt
    {
        public string receipt;

        public StoreReceipt(string receipt)
        {
            this.receipt = receipt;
        }
    }
}
