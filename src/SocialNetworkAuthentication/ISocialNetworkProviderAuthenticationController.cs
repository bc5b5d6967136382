/*
 * Contract for a social login provider with Init, a login that reports through a result callback,
 * logout, and initialized and logged-in flags.
 */
using System;

namespace SocialNetworkAuthentication
{
    public interface ISocialNetworkProviderAuthenticationController
    {
        bool IsInitialized { get; }
        bool IsLoggedIn { get; }

        void Init();
        void Login(Action<SocialNetworkLoginResultMessage> onLoginResultCallback);
        void Logout();
    }
}
