/*
 * Maps each provider type to a single controller built with the dictionary, so every request for
 * the same type returns the same instance for the life of this object. GetSocialNetworkProvider
 * initialises lazily, calling Init only while the controller's IsInitialized is false. Each
 * controller's Login reports once through its callback with a SocialNetworkLoginResultMessage
 * carrying success, error text, email and token. The Google and Apple controllers keep IsLoggedIn
 * themselves, while the Facebook one reads both of its flags from the SDK.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Facebook.Unity;
using Google;
using UnityEngine;
using UnityEngine.SignInWithApple;

namespace SocialNetworkAuthentication
{
    /// <summary>
    /// Hands out the sign-in controller of each social network, initialised on first use.
    /// </summary>
    public class SocialNetworkAuthenticationController
    {
        public enum SocialNetworkProviderType
        {
            Google,
            Facebook,
            Apple
        }

        /// <summary>
        /// Holds exactly one entry per enum value.
        /// </summary>
        private readonly Dictionary<SocialNetworkProviderType, ISocialNetworkProviderAuthenticationController> _providers =
            new Dictionary<SocialNetworkProviderType, ISocialNetworkProviderAuthenticationController>()
            {
                { SocialNetworkProviderType.Google, new GoogleAuthenticationController() },
                { SocialNetworkProviderType.Facebook, new FacebookAuthenticationController() },
                { SocialNetworkProviderType.Apple, new AppleAuthenticationController() }
            };

        public ISocialNetworkProviderAuthenticationController GetSocialNetworkProvider(SocialNetworkProviderType providerType)
        {
            // The dictionary indexer throws KeyNotFoundException for a value outside the three
            // mapped ones.
            var provider = _providers[providerType];
            // For Facebook this flag comes from FB.IsInitialized, so every call made while the SDK
            // still reports false calls FB.Init again.
            if (!provider.IsInitialized)
            {
                provider.Init();
            }
            return provider;
        }

        private class GoogleAuthenticationController : ISocialNetworkProviderAuthenticationController
        {
            public bool IsInitialized { get; private set; }
            public bool IsLoggedIn { get; private set; }

            public void Init()
            {
                // Asks for email and ID token because Login reads task.Result.Email and
                // task.Result.IdToken into the success message.
                GoogleSignIn.Configuration = new GoogleSignInConfiguration() { RequestEmail = true, RequestIdToken = true };
                IsInitialized = true;
            }

            public void Login(Action<SocialNetworkLoginResultMessage> onLoginResultCallback)
            {
                // With ExecuteSynchronously the continuation, and so the callback, runs on
                // whichever thread completes the sign-in task.
                GoogleSignIn.DefaultInstance.SignIn().ContinueWith(task =>
                {
                    // Only RanToCompletion counts as logged in; for a cancelled task Exception is
                    // null, so the failure message carries a null error text.
                    IsLoggedIn = task.Status == TaskStatus.RanToCompletion;
                    onLoginResultCallback?.Invoke(IsLoggedIn
                        ? new SocialNetworkLoginResultMessage(true, "", task.Result.Email, task.Result.IdToken, SocialNetworkProviderType.Google)
                        : new SocialNetworkLoginResultMessage(false, task.Exception?.InnerException?.Message, "", "", SocialNetworkProviderType.Google));
                }, TaskContinuationOptions.ExecuteSynchronously);
            }

            public void Logout()
            {
                // IsLoggedIn is cleared straight after asking for sign-out, without waiting for
                // any result.
                GoogleSignIn.DefaultInstance.SignOut();
                IsLoggedIn = false;
            }
        }

        private class FacebookAuthenticationController : ISocialNetworkProviderAuthenticationController
        {
            public bool IsInitialized => FB.IsInitialized;
            public bool IsLoggedIn => FB.IsLoggedIn;

            public void Init()
            {
                FB.Init();
            }

            public void Login(Action<SocialNetworkLoginResultMessage> onLoginResultCallback)
            {
                // Requests the public_profile and email read permissions.
                FB.LogInWithReadPermissions(new List<string>() { "public_profile", "email" }, loginResult =>
                {
                    // A cancelled login usually has no error text, so its failure message can
                    // carry a null or empty ErrorMessage.
                    if (loginResult.Cancelled || !string.IsNullOrEmpty(loginResult.Error))
                    {
                        onLoginResultCallback?.Invoke(new SocialNetworkLoginResultMessage(false, loginResult.Error, "", "", SocialNetworkProviderType.Facebook));
                        return;
                    }
                    // TryGetValue leaves email null when the key is absent, and the as cast gives
                    // null for a non-string, so the message can report success with a null email.
                    FB.API("/me?fields=email", HttpMethod.GET, graphResult =>
                    {
                        graphResult.ResultDictionary.TryGetValue("email", out var email);
                        // The token passed on is the Facebook access token, whereas Google and
                        // Apple pass an ID token.
                        onLoginResultCallback?.Invoke(new SocialNetworkLoginResultMessage(true, "", email as string, loginResult.AccessToken.TokenString, SocialNetworkProviderType.Facebook));
                    });
                });
            }

            public void Logout()
            {
                FB.LogOut();
            }
        }

        private class AppleAuthenticationController : ISocialNetworkProviderAuthenticationController
        {
            /// <summary>
            /// Created by Init; being non-null is what IsInitialized reports.
            /// </summary>
            private SignInWithApple _signInWithApple;

            public bool IsInitialized => _signInWithApple != null;
            public bool IsLoggedIn { get; private set; }

            public void Init()
            {
                // The component sits on a new GameObject kept across scene loads, so this
                // reference stays valid after the scene changes.
                _signInWithApple = new GameObject("SignInWithApple").AddComponent<SignInWithApple>();
                UnityEngine.Object.DontDestroyOnLoad(_signInWithApple.gameObject);
            }

            public void Login(Action<SocialNetworkLoginResultMessage> onLoginResultCallback)
            {
                _signInWithApple.Login(args =>
                {
                    // Success is judged only by empty error text.
                    IsLoggedIn = string.IsNullOrEmpty(args.error);
                    onLoginResultCallback?.Invoke(IsLoggedIn
                        ? new SocialNetworkLoginResultMessage(true, "", args.userInfo.email, args.userInfo.idToken, SocialNetworkProviderType.Apple)
                        : new SocialNetworkLoginResultMessage(false, args.error, "", "", SocialNetworkProviderType.Apple));
                });
            }

            public void Logout()
            {
                // Only the local flag is cleared; the plugin is not called.
                IsLoggedIn = false;
            }
        }
    }
}
