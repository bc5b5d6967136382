/*
 * Holds the signed-in account's state in static fields for the whole app: house or school login
 * information, the logged user, token and id, account and user info, subscription and licence
 * type. Callers fill these through the properties after login, and Reboot and RebootUser clear
 * parts of it. Whether the account counts as a home account depends only on HouseInformation being
 * non-null. That choice routes IsUserEducationalPlanInfantil to either the house data or the
 * school data.
 */
using CleanProject.Scripts.Core.Game.Login;
using Core.Game.Entities.UserManagement;
using Core.Game.Login;
using UnityEngine;

namespace Core.Game.Data
{
    public static class AccountData
    {
        private static LoginHouseInformation _houseInformation = null;
        private static LoginSchoolInformation _schoolInformation = null;
        public static Account AccountEntity { get => _accountEntity; set => _accountEntity = value; }
        public static LoginHouseInformation HouseInformation { get => _houseInformation; set => _houseInformation = value; }
        public static LoginSchoolInformation SchoolInformation { get => _schoolInformation; set => _schoolInformation = value; }
        public static bool IsLogged { get => _isLogged; set => _isLogged = value; }
        public static bool IsSet { get => _isSet; set => _isSet = value; }

        private static string _userToken = "YOUR_USER_TOKEN";
        public static string UserToken { get => _userToken; set => _userToken = value; }
        private static int _userId = 1;
        public static int UserId { get => _userId; set => _userId = value; }

        private static User _loggedUser = null;
        private static bool _isLogged = false;
        private static bool _isSet = false;
        private static bool _haveRelatedSchoolCode = false;

        private static Account _accountEntity = null;

        /// <summary>
        /// Starting value of Account until it is assigned.
        /// </summary>
        private static AccountInfo _account = new AccountInfo
        {
            username = "default",
            password = "default"
        };
        
        /// <summary>
        /// Starting value of User until it is assigned; its educationalPlan stays null.
        /// </summary>
        private static UserInfo _userInfo = new UserInfo
        {
            name = "default-name",
            password = "default",
            coins = 1000,
            gems = 1000,
            totalContents = 100,
            accomplishedContents = 50,
            schoolYear = 1,
            sessionNumber = 1,
            surname = "default"
        };
        
        private static LicenceType _licenceType = LicenceType.free;

        public class AccountInfo
        {
            public string username;
            public string password;
        }

        public class UserInfo
        {
            public string name;
            public string password;
            public string surname;
            public int accomplishedContents;
            public int totalContents;
            public int schoolYear;
            public EducationalPlan educationalPlan;
            public int coins;
            public int gems;
            public int sessionNumber;
        }

        public enum LicenceType
        {
            free, school, premium
        }

        public static UserInfo User { get => _userInfo; set => _userInfo = value; }
        public static AccountInfo Account { get => _account; set => _account = value; }
        /// <summary>
        /// True when school information exists or when no related school code is flagged, so the
        /// state right after Reboot counts as true.
        /// </summary>
        [System.Obsolete("Use IsHomeAccount")] public static bool IsB2B => _schoolInformation != null || !_haveRelatedSchoolCode;
        [System.Obsolete("Use !IsHomeAccount")] public static bool IsB2C => !IsB2B;
        /// <summary>
        /// Set by assigning HouseInformation. Reboot clears that field, so this is false
        /// afterwards.
        /// </summary>
        public static bool IsHomeAccount => _houseInformation != null; // !IsB2B
        public static bool HaveRelatedSchoolCode { get => _haveRelatedSchoolCode; set => _haveRelatedSchoolCode = value; }
        public static User LoggedUser { get => _loggedUser; set => _loggedUser = value; }
        public static Subscription Subscription
        {
            get => _subscription;
            set => _subscription = value;
        }
        public static LicenceType AccountLicenceType { get => _licenceType; set => _licenceType = value; }

        /// <summary>
        /// Clears the login and school-link fields. UserToken, UserId, Account, User,
        /// AccountEntity, Subscription and the licence type keep their values.
        /// </summary>
        public static void Reboot()
        {
            _schoolInformation = null;
            _houseInformation = null;
            _loggedUser = null;
            _isLogged = false;
            _haveRelatedSchoolCode = false;
            _isSet = false;
        }

        /// <summary>
        /// Clears only the logged user, leaving the login information and flags in place.
        /// </summary>
        public static void RebootUser()
        {
            _loggedUser = null;
        }

        static Subscription _subscription;

        /// <summary>
        /// Retrieves the user's educational plan associated to the specified user.
        /// </summary>
        /// <param name="userId">User's id to retrieve the educational plan.</param>
        /// <returns></returns>
        public static bool IsUserEducationalPlanInfantil(int userId)
        {
            // The house path ignores userId and the school path uses it. When HouseInformation is
            // null, SchoolInformation must be set, or the call throws a NullReferenceException.
            return IsHomeAccount ? HouseInformation.IsUserClassroomInfantil() : SchoolInformation.IsUserClassroomInfantil(userId);
        }

        /// <summary>
        /// Retrieves the logged user's educational plan associated to it.
        /// </summary>
        /// <returns></returns>
        public static bool IsUserEducationalPlanInfantil()
        {
            // Uses the stored UserId, which is 1 until it is assigned.
            return IsUserEducationalPlanInfantil(UserId);
        }
    }
}
