// Stand-in for the Facebook SDK for Unity: no Facebook service; a login hands back the Facebook account
// of the device (FB.DeviceAccount), or a cancelled result when there is none.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public class AccessToken
    {
        public string TokenString { get; set; }
        public string UserId { get; set; }
        public static AccessToken CurrentAccessToken { get; internal set; }
    }

    public interface ILoginResult
    {
        AccessToken AccessToken { get; }
        bool Cancelled { get; }
        string Error { get; }
    }

    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }
        string Error { get; }
    }

    public static class FB
    {
        public class Account
        {
            public string UserId;
            public string Email;
            public string Token;
        }

        /// <summary>The Facebook account of the device; null when none is signed in.</summary>
        public static Account DeviceAccount { get; set; } = new Account() { UserId = "fb-1", Email = "facebook.user@example.com", Token = "facebook-token" };

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>
        /// Completes at once, calling the callback before returning, whereas the SDK initializes
        /// asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Shows no dialog and ignores permissions, and it does not check Init, where the SDK
        /// throws if Init was not called.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var result = new Result();
            if (DeviceAccount == null)
            {
                result.Cancelled = true;
            }
            else
            {
                AccessToken.CurrentAccessToken = new AccessToken() { TokenString = DeviceAccount.Token, UserId = DeviceAccount.UserId };
                result.AccessToken = AccessToken.CurrentAccessToken;
            }
            callback?.Invoke(result);
        }

        /// <summary>Answers "/me" queries with the fields of the signed-in account.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = new Result();
            if (!IsLoggedIn || DeviceAccount == null || !query.StartsWith("/me"))
            {
                result.Error = "Unsupported request";
            }
            else
            {
                result.ResultDictionary["id"] = DeviceAccount.UserId;
                if (query.Contains("email"))
                {
                    result.ResultDictionary["email"] = DeviceAccount.Email;
                }
            }
            callback?.Invoke(result);
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        private class Result : ILoginResult, IGraphResult
        {
            public AccessToken AccessToken { get; set; }
            public bool Cancelled { get; set; }
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        }
    }
}
