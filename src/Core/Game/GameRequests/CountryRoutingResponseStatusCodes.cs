/*
 * Specific error codes of the country-code and host lookup statuses; each has only GeneralError,
 * numbered 1.
 */
namespace Core.Game.GameRequests
{
    public partial class GetCountryCodeResponseStatus
    {
        public enum ErrorStatusCodes
        {
            GeneralError = 1
        }
    }

    public partial class GetHostResponseStatus
    {
        public enum ErrorStatusCodes
        {
            GeneralError = 1
        }
    }
}
