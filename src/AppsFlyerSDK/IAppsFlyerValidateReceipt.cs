/*
 * Two callbacks that report a receipt validation result or its error text.
 */
using UnityEngine;

namespace AppsFlyerSDK
{
    internal interface IAppsFlyerValidateReceipt  {
        void didFinishValidateReceipt (string result);
        void didFinishValidateReceiptWithError (string error);
    }
}
