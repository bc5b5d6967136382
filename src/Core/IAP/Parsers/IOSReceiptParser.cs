/*
 * Fills the parser contract for Apple receipts; Parse takes a receipt string and returns null.
 */
using UnityEngine.Purchasing.Security;

namespace Core.IAP.Parsers
{
    public class IOSReceiptParser : IReceiptParser<AppleInAppPurchaseReceipt>
    {
        public AppleInAppPurchaseReceipt Parse(string receipt)
        {
            return null;
        }
    }
}
