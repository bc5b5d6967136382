namespace Core.Game.GameRequests
{
    public partial class GetFairInfoResponseStatus
    {
        /// <summary>The fair information request has no known error codes.</summary>
        public enum ErrorStatusCodes
        {
        }
    }
}
