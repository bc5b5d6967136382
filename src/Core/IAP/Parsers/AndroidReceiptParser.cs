using UnityEngine.Purchasing.Security;

namespace Core.IAP.Parsers
{
    public class AndroidReceiptParser : IReceiptParser<GooglePlayReceipt>
    {
        public GooglePlayReceipt Parse(string receipt)
        {
            return null;
        }
    }
}
