using Core.Game.GameRequests.IAPModule;
using Utils;

namespace Core.IAP.ProductValidators
{
    public class ReceiptMapperFactory : IFactory<IReceiptMapper>
    {
        public IReceiptMapper Create()
        {
            return new EditorRequestMapper();
        }
    }
}
