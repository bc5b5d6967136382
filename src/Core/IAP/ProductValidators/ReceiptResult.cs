/*
 * JSON reply of receipt validation, read by ServerProductValidation as a single boolean.
 */
using System;

namespace Core.IAP.ProductValidators
{
    [Serializable]
    public class ReceiptResult
    {
        public bool result;
    }
}
