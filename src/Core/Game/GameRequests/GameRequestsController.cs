/*
 * Shared plumbing for the server requests, plus the country-routing and login groups. ReadStatus
 * and ReadData turn a finished UnityWebRequest into a status message and a typed body. Each
 * swallows parse errors and falls back to a default object, so response handlers can build a
 * status from responseCode and use the body without null checks. LogUnhandledStatusCode is for
 * callers that meet a status they have no branch for; it writes to the Unity log and to
 * CrashlyticsHelper.
 */
using System;
using Core.Game.Entities.UserManagement;
using Core.Others;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Core.Game.GameRequests
{
    /// <summary>
    /// The game's requests to its server, one nested class a group. Each request hands its
    /// callback the parsed status (HTTP code plus the body's responseStatus) and the parsed body.
    /// Further groups live in other parts of this partial class.
    /// </summary>
    public static partial class GameRequestsController
    {
        public static void LogUnhandledStatusCode(BaseResponseStatus responseStatus)
        {
            // Names the general code, the specific code as its enum and the concrete status type,
            // so one line tells which request produced it.
            var message = $"Unhandled status code {responseStatus.GeneralStatusCode} {responseStatus.GetSpecificStatusCodeAsEnum()} in {responseStatus.GetType().Name}";
            Debug.LogError(message);
            CrashlyticsHelper.Log(message);
        }

        /// <summary>
        /// The body's responseStatus; a body without one (or a network error) gives code 0 and the
        /// request's error as message.
        /// </summary>
        private static ResponseStatusMessage ReadStatus(UnityWebRequest response)
        {
            try
            {
                // A status counts as found only when its nested message is set. Any exception
                // while parsing or reading it falls through to the fallback below.
                var status = JsonUtility.FromJson<ResponseStatusMessage>(response.downloadHandler.text);
                if (status != null && status.responseStatus.message != null)
                {
                    return status;
                }
            }
            catch (Exception)
            {
            }
            // The fallback pairs code 0 with the request's error text.
            return new ResponseStatusMessage(0, response.error);
        }

        /// <summary>
        /// The new() constraint lets the method build an empty T when the body can't be used.
        /// </summary>
        private static T ReadData<T>(UnityWebRequest response) where T : new()
        {
            try
            {
                // An empty or unparsable body either returns null or throws; both cases end at new
                // T().
                var data = JsonUtility.FromJson<T>(response.downloadHandler.text);
                if (data != null)
                {
                    return data;
                }
            }
            catch (Exception)
            {
            }
            // ReadData never returns null, which is why callers read fields such as .teacher
            // straight off its result.
            return new T();
        }

        /// <summary>
        /// Finds the player's country code, then the host for that country. Both calls run with the
        /// third argument false.
        /// </summary>
        public static class CountryRoutingRequests
        {
            [Serializable]
            public class GetCountryCodeResponseData
            {
                public string countryCode;
            }

            /// <summary>
            /// Sent as the body of GetHost, so its field name is the key the server receives.
            /// </summary>
            [Serializable]
            public struct GetHostRequestData
            {
                public string countryCode;
            }

            [Serializable]
            public class CountryCodeHost
            {
                public string countryCode;
                /// <summary>
                /// Host address paired with the country code it serves.
                /// </summary>
                public string hostAddress;
            }

            [Serializable]
            public class GetHostResponseData
            {
                public CountryCodeHost countryCodeHost;
            }

            public static void GetCountryCode(UnityAction<GetCountryCodeResponseStatus, GetCountryCodeResponseData> callback)
            {
                RequestsController.SendGetRequest(RequestPaths.LoadingPaths.GET_COUNTRY_CODE, null, false, response =>
                {
                    // The callback fires on every outcome with a status from the HTTP code and
                    // body, plus the parsed or empty data.
                    callback?.Invoke(new GetCountryCodeResponseStatus(response.responseCode, ReadStatus(response)), ReadData<GetCountryCodeResponseData>(response));
                });
            }

            public static void GetHost(string countryCode, UnityAction<GetHostResponseStatus, GetHostResponseData> callback)
            {
                // The given country code is posted as given, with no check.
                RequestsController.SendPostRequest(RequestPaths.LoadingPaths.GET_HOST, new GetHostRequestData() { countryCode = countryCode }, false, response =>
                {
                    callback?.Invoke(new GetHostResponseStatus(response.responseCode, ReadStatus(response)), ReadData<GetHostResponseData>(response));
                });
            }
        }

        public static class LoginRequests
        {
            [Serializable]
            public struct LoginAccountRequestData
            {
                /// <summary>
                /// Used as the account name in e-mail and password sign-in.
                /// </summary>
                public string username;
                public string password;
                /// <summary>
                /// Name of the login option, as built from its enum's ToString.
                /// </summary>
                public string loginOption;
                /// <summary>
                /// Token for social sign-in.
                /// </summary>
                public string oAuthToken;
            }

            /// <summary>
            /// data is filled on success; context (the account's profile and e-mail) on wrong
            /// credentials.
            /// </summary>
            [Serializable]
            public class LoginAccountResponseData
            {
                public LoginAccountData data;
                public LoginContext context;
            }

            [Serializable]
            public class LoginAccountData
            {
                public string token;
                public Account account;
                /// <summary>
                /// Copied to AccountData.IsSet when an account signs in.
                /// </summary>
                public bool isSet;
                public User[] users;
            }

            [Serializable]
            public class LoginContext
            {
                public Profile profile;
                public Account account;
            }

            public static void LoginAccount(LoginAccountRequestData requestData, UnityAction<LoginResponseStatus, LoginAccountResponseData> callback)
            {
                RequestsController.SendPostRequest(RequestPaths.LoginPaths.ACCOUNT_LOGIN, requestData, false, response =>
                {
                    // Status and data are built from the same response, and the callback fires on
                    // every outcome.
                    callback?.Invoke(new LoginResponseStatus(response.responseCode, ReadStatus(response)), ReadData<LoginAccountResponseData>(response));
                });
            }
        }
    }
}
