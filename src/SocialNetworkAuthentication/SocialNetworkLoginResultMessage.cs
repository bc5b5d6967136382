/*
 * Immutable record of one social sign-in attempt, with every value set through the constructor. On
 * failure the provider controllers pass an empty email and token and put the provider's error
 * text, which may be null, into ErrorMessage.
 */
using static SocialNetworkAuthentication.SocialNetworkAuthenticationController;

namespace SocialNetworkAuthentication
{
    /// <summary>
    /// Outcome of a social sign-in. The default value reports not successful.
    /// </summary>
    public struct SocialNetworkLoginResultMessage
    {
        public bool IsSuccessful { get; }
        public string ErrorMessage { get; }
        public string Email { get; }
        /// <summary>
        /// Holds an ID token for Google and Apple and an access token for Facebook.
        /// </summary>
        public string OAuthToken { get; }
        public SocialNetworkProviderType SocialNetworkProvider { get; }

        public SocialNetworkLoginResultMessage(bool isSuccessful, string errorMessage, string email, string oAuthToken, SocialNetworkProviderType socialNetworkProvider)
        {
            IsSuccessful = isSuccessful;
            ErrorMessage = errorMessage;
            Email = email;
            OAuthToken = oAuthToken;
            SocialNetworkProvider = socialNetworkProvider;
        }
    }
}
