using System;
using CleanProject.Scripts.Core.Game.Login;
using Core.Game.Data;
using Core.Game.Entities.UserManagement;
using Core.Game.GameRequests;
using Core.Game.Login.Mapper;
using Core.Game.Login.Screens;
using Core.Others;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Utils;
using LoginAccountResponseData = Core.Game.GameRequests.GameRequestsController.LoginRequests.LoginAccountResponseData;

namespace Core.Game.Login
{
    /// <summary>
    /// Signs in an account (e-mail and password, or a social provider's token), then one of its
    /// users. Keeps the session in AccountData and the request token, and the account's
    /// credentials in the stored prefs that the app start reads for automatic sign-in.
    /// </summary>
    public static class AuthenticationAPIHandler
    {
        private const string USERNAME_KEY = "username";
        private const string PASSWORD_KEY = "password";
        private const string LOGIN_OPTION_KEY = "loginOption";

        [Serializable]
        private struct LoginUserRequestData
        {
            public int id;
            public string password;
        }

        /// <summary>
        /// On success the account becomes the signed-in one (a school's data loaded first);
        /// storeCredentials also keeps username, password and login option for the next start.
        /// </summary>
        public static void AuthenticateAccount(string username, string password, LoginHouseScreenRegister.LoginOptionType loginOption, string oAuthToken, bool storeCredentials, UnityAction<LoginResponseStatus, LoginAccountResponseData> callback)
        {
            var requestData = new GameRequestsController.LoginRequests.LoginAccountRequestData()
            {
                username = username,
                password = password,
                loginOption = loginOption.ToString(),
                oAuthToken = oAuthToken
            };

            GameRequestsController.LoginRequests.LoginAccount(requestData, (responseStatus, responseData) =>
            {
                if (responseStatus.GeneralStatusCode == BaseResponseStatus.GeneralStatusCodes.Ok && responseData.data != null)
                {
                    var data = responseData.data;
                    RequestsController.Token = data.token;
                    AccountData.AccountEntity = data.account;
                    AccountData.Account = new AccountData.AccountInfo { username = username, password = password };
                    AccountData.IsSet = data.isSet;
                    // Only home accounts carry house information; it tells them apart from school ones.
                    AccountData.HouseInformation = data.account.profile.name == "Home"
                        ? new LoginHouseInformation() { Users = new System.Collections.Generic.List<User>(data.users ?? new User[0]) }
                        : null;

                    if (storeCredentials)
                    {
                        SetUsernameAndPassword(username, password);
                        EncryptedPlayerPrefs.SetString(LOGIN_OPTION_KEY, loginOption.ToString());
                    }

                    // A school's home and screens read its school, courses, licences, teachers and classrooms.
                    if (data.account.profile.name == "School")
                    {
                        GameRequestsController.SchoolRequests.GetSchoolData(schoolData =>
                        {
                            AccountData.SchoolInformation = new LoginSchoolInformation()
                            {
                                School = schoolData.school,
                                Courses = schoolData.courses,
                                LicensesByCourse = schoolData.licencesByCourse,
                                Teachers = schoolData.teachers,
                                Classrooms = schoolData.classrooms
                            };
                            callback?.Invoke(responseStatus, responseData);
                        });
                        return;
                    }
                }

                callback?.Invoke(responseStatus, responseData);
            });
        }

        /// <summary>
        /// Signs in one user of the signed-in account. The callback gets whether it worked, the
        /// user's data and the request.
        /// </summary>
        public static void AuthenticateUser(User user, string password, UnityAction<bool, LoginB2BUserDataResponse, UnityWebRequest> callback)
        {
            var requestData = new LoginUserRequestData() { id = user.id, password = password };

            RequestsController.SendPostRequest(RequestPaths.HomePaths.LOGIN_USER, requestData, true, response =>
            {
                if (response.isNetworkError || response.isHttpError)
                {
                    callback?.Invoke(false, null, response);
                    return;
                }

                var data = JsonUtility.FromJson<LoginB2CUserDataResponse>(response.downloadHandler.text);
                AccountData.UserToken = data.userToken;
                RequestsController.Token = data.userToken;
                AccountData.UserId = user.id;
                AccountData.LoggedUser = user;
                AccountData.User = new AccountData.UserInfo
                {
                    name = data.name,
                    password = user.password,
                    surname = data.surname,
                    accomplishedContents = data.accomplishedContents,
                    totalContents = data.totalContents,
                    schoolYear = data.schoolYear,
                    educationalPlan = data.educationalPlan,
                    coins = data.coins,
                    gems = data.gems,
                    sessionNumber = data.sessionNumber
                };
                if (data.subscription != null)
                {
                    AccountData.Subscription = new SubscriptionMapper().Map(data.subscription);
                }
                AccountData.IsLogged = true;

                callback?.Invoke(true, data, response);
            });
        }

        public static void SetUsernameAndPassword(string username, string password)
        {
            AccountData.Account = new AccountData.AccountInfo { username = username, password = password };
            EncryptedPlayerPrefs.SetString(USERNAME_KEY, username);
            EncryptedPlayerPrefs.SetString(PASSWORD_KEY, password);
        }

        /// <summary>
        /// Forgets the stored credentials and the signed-in account, so the next start opens the
        /// login.
        /// </summary>
        public static void Logout()
        {
            EncryptedPlayerPrefs.DeleteKey(USERNAME_KEY);
            EncryptedPlayerPrefs.DeleteKey(PASSWORD_KEY);
            EncryptedPlayerPrefs.DeleteKey(LOGIN_OPTION_KEY);
            AccountData.Reboot();
            AccountData.AccountEntity = null;
            RequestsController.Token = string.Empty;
        }
    }
}
