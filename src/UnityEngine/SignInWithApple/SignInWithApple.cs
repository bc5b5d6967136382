// Stand-in for the rest of the Sign in with Apple plugin (its other files are in this folder): no
// sign-in service; Login hands back the Apple ID signed in on the device (SignedInUser), or an
// error when there is none.
namespace UnityEngine.SignInWithApple
{
    public struct CallbackArgs
    {
        public UserCredentialState credentialState;
        public UserInfo userInfo;
        public string error;
    }

    public class SignInWithApple : MonoBehaviour
    {
        public delegate void Callback(CallbackArgs args);

        /// <summary>The Apple ID of the device; null when none is signed in.</summary>
        public static UserInfo? SignedInUser { get; set; } = new UserInfo()
        {
            userId = "apple-1", email = "apple.user@example.com", displayName = "Apple User", idToken = "apple-id-token",
            userDetectionStatus = UserDetectionStatus.LikelyReal
        };

        public SignInWithAppleEvent onLogin = new SignInWithAppleEvent();

        public void Login(Callback callback = null)
        {
            var args = SignedInUser.HasValue
                ? new CallbackArgs() { credentialState = UserCredentialState.Authorized, userInfo = SignedInUser.Value }
                : new CallbackArgs() { credentialState = UserCredentialState.NotFound, error = "No Apple ID signed in" };
            callback?.Invoke(args);
            onLogin.Invoke(args);
        }
    }
}
