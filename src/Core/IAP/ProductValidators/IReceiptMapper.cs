using Utils.Mapper;

namespace Core.IAP.ProductValidators
{
    /// <summary>
    /// Turns a store receipt into the body of its validation request.
    /// </summary>
    public interface IReceiptMapper : IMap<string, string>
    {
    }
}
