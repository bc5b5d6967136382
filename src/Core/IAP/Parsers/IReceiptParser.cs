/*
 * Covariant parser that turns a receipt string into a result of type T.
 */
namespace Core.IAP.Parsers
{
    public interface IReceiptParser<out T>
    {
        T Parse(string receipt);
    }
}
