/*
 * Extends the B2B login response with a subscription payload.
 */
namespace CleanProject.Scripts.Core.Game.Login
{
    public class LoginB2CUserDataResponse : LoginB2BUserDataResponse
    {
        public SubscriptionDTO subscription;
    }
}
