/*
 * Supplies the in-app purchase configuration through one read-only property.
 */
namespace Core.IAP.Configuration.Providers
{
    public interface IIAPConfigurationProvider 
    {
        IAPConfiguration Configuration { get; }
    }
}
