// Stand-in for the rest of the Google Sign-In plugin (its other files are in this folder): no sign-in
// service; SignIn hands back the account signed in on the device (SignedInUser), or fails when
// there is none.
using System;
using System.Threading.Tasks;

namespace Google
{
    public class GoogleSignInUser
    {
        public string Email { get; set; }
        public string IdToken { get; set; }
        public string DisplayName { get; set; }
        public string UserId { get; set; }
    }

    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestEmail;
        public bool RequestIdToken;
    }

    /// <summary>A pending result of the plugin's native side.</summary>
    public class Future<T>
    {
        private readonly FutureAPIImpl<T> _apiImpl;

        internal Future(FutureAPIImpl<T> impl)
        {
            _apiImpl = impl;
        }

        public bool Pending => _apiImpl.Pending;
        public GoogleSignInStatusCode Status => _apiImpl.Status;
        public T Result => _apiImpl.Result;
    }

    public class GoogleSignIn
    {
        private static GoogleSignIn _defaultInstance;

        public static GoogleSignInConfiguration Configuration { get; set; }

        /// <summary>The Google account of the device; null when none is signed in.</summary>
        public static GoogleSignInUser SignedInUser { get; set; } = new GoogleSignInUser()
        {
            Email = "google.user@example.com", IdToken = "google-id-token", DisplayName = "Google User", UserId = "g-1"
        };

        public static GoogleSignIn DefaultInstance => _defaultInstance ?? (_defaultInstance = new GoogleSignIn());

        public Task<GoogleSignInUser> SignIn()
        {
            if (Configuration == null)
            {
                return Task.FromException<GoogleSignInUser>(new InvalidOperationException("GoogleSignIn.Configuration is not set"));
            }
            return SignedInUser == null
                ? Task.FromException<GoogleSignInUser>(new Exception(GoogleSignInStatusCode.Canceled.ToString()))
                : Task.FromResult(SignedInUser);
        }

        public void SignOut()
        {
        }
    }
}
