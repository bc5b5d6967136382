/*
 * Builds the full request URLs the app sends to its backend by joining a host base with fixed
 * endpoint paths, grouped into nested static classes by feature. The base comes from
 * RequestsController.GetHostStatus(): ROUTING_HOST maps the status straight to a built-in
 * constant, while HOST resolves the status against replaceable per-status hosts and caches the
 * result until ChangeHost clears that cache. Members written as property getters rebuild their URL
 * on every read and so follow a host change, whereas members written as static fields concatenate
 * HOST once when their class initializes and keep that value. ChangeHost announces each new host
 * through OnHostIsChanged.
 */
using static Definitions.General;
using UnityEngine;
using UnityEngine.Events;

namespace Core.Others
{
    /// <summary>
    /// Never instantiated; the per-status host slots, the cached host and its flag are process-wide
    /// statics shared by every nested class below.
    /// </summary>
    public static class RequestPaths
    {
        /// <summary>
        /// URL dev
        /// </summary>
        private const string ROUTING_HOST_DEV = "http://172.16.0.98:8080";

        /// <summary>
        /// URL prod
        /// </summary>
        private const string ROUTING_HOST_PROD = "https://api.mathapp.example";

        /// <summary>
        /// URL local
        /// </summary>
        private const string ROUTING_HOST_LOCAL = "http://localhost:8000";

        //URLs ROUTING
        public static string ROUTING_HOST
        {
            get
            {
                // Always returns the built-in constant for the status and ignores ChangeHost. It
                // keeps its own value, so the host that HOST caches is left as it is.
                string routingHost = _hostPath;
                // The status is read anew on every access and nothing is cached here, so this
                // value tracks any change in the status.
                switch (RequestsController.GetHostStatus())
                {
                    case TargetStatus.development:
                        routingHost = ROUTING_HOST_DEV;
                        break;
                    case TargetStatus.production:
                        routingHost = ROUTING_HOST_PROD;
                        break;
                    case TargetStatus.local:
                        routingHost = ROUTING_HOST_LOCAL;
                        break;
                    // For a status outside these three the result is _hostPath, which only HOST
                    // assigns and only for the three statuses above, so here it holds whatever an
                    // earlier HOST read stored, or null if none did.
                    default:
                        break;
                }
                return routingHost;
            }
        }
        /// <summary>
        /// The host HOST resolves and caches.
        /// </summary>
        private static string _hostPath; //No se puede inicializar aqui pues segun como se compile puede cambiar ROUTING_HOST con su valor APPLICATION_MODE

        /// <summary>
        /// URLs default
        /// </summary>
        private static string _hostDev = ROUTING_HOST_DEV;
        /// <summary>
        /// Like _hostDev above, this and _hostLocal start as the built-in constants and are the
        /// slots ChangeHost overwrites; only HOST reads them, ROUTING_HOST never does.
        /// </summary>
        private static string _hostProd = ROUTING_HOST_PROD;
        private static string _hostLocal = ROUTING_HOST_LOCAL;
        /// <summary>
        /// False means _hostPath must be resolved again on the next HOST read; it starts false and
        /// ChangeHost resets it to false.
        /// </summary>
        private static bool _searchedHost = false;

        /// <summary>
        /// Returns the seted host path.
        /// </summary>
        public static string HOST
        {
            get
            {
                // The switch runs only on the first read after startup or after a ChangeHost;
                // later reads return _hostPath directly, even if GetHostStatus() has since
                // returned a different status.
                if (!_searchedHost)
                {
                    // The flag is set before the switch, so an unmatched status still counts as
                    // resolved and leaves _hostPath unchanged until the next ChangeHost.
                    _searchedHost = true;
                    switch (RequestsController.GetHostStatus())
                    {
                        case TargetStatus.development:
                            _hostPath = _hostDev;
                            break;
                        case TargetStatus.production:
                            _hostPath = _hostProd;
                            break;
                        case TargetStatus.local:
                            _hostPath = _hostLocal;
                            break;
                        default:
                            break;
                    }
                }
                // Example: under development with no ChangeHost call this returns the dev
                // constant; after ChangeHost("X") under development, the next read re-resolves and
                // returns "X".
                return _hostPath;
            }
        }

        /// <summary>
        /// Changes the current host for the one given.
        /// </summary>
        public static void ChangeHost(string newHost)
        {
            // Clearing the flag first makes the next HOST read re-run its switch and pick up the
            // replaced slot.
            _searchedHost = false;
            // Only the slot matching the current status is replaced; for a status outside the
            // three cases no slot changes. If the status later differs, HOST resolves to that
            // status's own slot, which still holds its constant unless it was changed too.
            switch (RequestsController.GetHostStatus())
            {
                case TargetStatus.development:
                    _hostDev = newHost;
                    break;
                case TargetStatus.production:
                    _hostProd = newHost;
                    break;
                case TargetStatus.local:
                    _hostLocal = newHost;
                    break;
                default:
                    break;
            }
            // Listeners are invoked synchronously with newHost whether or not a slot was replaced;
            // the null-conditional skips the call when nobody has subscribed.
            OnHostIsChanged?.Invoke(newHost);
        }

        /// <summary>
        /// Raised by ChangeHost after the slot update and flag reset, so a handler that reads HOST
        /// under the same status already sees the new value.
        /// </summary>
        public static event UnityAction<string> OnHostIsChanged;

        /// <summary>
        /// Logs the current host
        /// </summary>
        public static void LogCurrentHost()
        {
            // Reading HOST here resolves and caches the host if it was not cached yet, so logging
            // can fix the value later reads return.
            CrashlyticsHelper.Log("Current Host path: " + RequestsController.GetHostStatus().ToString() + " at: " + HOST);
        }

        /// <summary>
        /// Api Paths for the loading state
        /// </summary>
        public static class LoadingPaths
        {
            private const string GET_COUNTRY_CODE_ENDPOINT = "/api/host/getCountryCode";
            private const string GET_HOST_ENDPOINT = "/api/host/getHostByCountryCode";
            private const string GET_APP_DATA_ENDPOINT = "/api/version/getAll";
            private const string GET_TEXTS_DATA_ENDPOINT = "/api/translation/get_texts";

            /// <summary>
            /// The country-code and host lookups are built on ROUTING_HOST, so they keep pointing
            /// at the built-in constant for the status even after ChangeHost; the text and app-data
            /// paths below use HOST instead.
            /// </summary>
            public static string GET_COUNTRY_CODE
            {
                get { return ROUTING_HOST + GET_COUNTRY_CODE_ENDPOINT; }
            }
            public static string GET_HOST
            {
                get { return ROUTING_HOST + GET_HOST_ENDPOINT; }
            }

            public static string GET_TEXTS_DATA
            {
                // Example: under development after ChangeHost("X"), this returns
                // "X/api/translation/get_texts", while GET_HOST still starts with the dev
                // constant.
                get { return HOST + GET_TEXTS_DATA_ENDPOINT; }
            }

            public static string GET_APP_DATA
            {
                get { return HOST + GET_APP_DATA_ENDPOINT; }
            }
        }

        /// <summary>
        /// Api Paths for the login
        /// </summary>
        public static class LoginPaths
        {
            private const string ACCOUNT_LOGIN_ENDPOINT = "/api/authentication/loginAccount";
            private const string ALLERA_ACCOUNT_LOGIN_ENDPOINT = "/api/schoolCode/login";
            private const string CHECK_ACTIVATION_CODE_ENDPOINT = "/api/user/code_reader";
            private const string GET_INFO_BY_SCHOOL_CODE_ENDPOINT = "/api/schoolCode";
            /// <summary>
            /// Same path as GET_INFO_BY_SCHOOL_CODE_ENDPOINT and LINK_EMAIL_WITH_SCHOOL_CODE, so
            /// the three properties built from them return identical URLs; the string alone does
            /// not tell these requests apart.
            /// </summary>
            private const string GET_SCHOOL_CODE_USERS_BY_EMAIL_ENDPOINT = "/api/schoolCode";
            private const string ADD_ACTIVATION_CODE_ENDPOINT = "/api/user/assign_code";
            private const string CREATE_HOME_ACCOUNT_ENDPOINT = "/api/account/home";
            private const string CREATE_USER_ENDPOINT = "/api/user/new_user";
            private const string GET_SCHOOL_DATA_ENDPOINT = "/api/school/get_full_data";
            private const string EDIT_CLASSROOM_ENDPOINT = "/api/classroom/update";
            private const string SEND_FLYERS_ENDPOINT = "/api/account/send_activation_codes";
            private const string FORGET_PASSWORD_ENDPOINT = "/api/account/forgot_password";
            private const string REGISTER_LICENCES_ENDPOINT = "/api/user/new_user_school";
            private const string EDIT_SCHOOL_ACCOUNT_ENDPOINT = "/api/account/update";
            private const string SEND_HELP_TICKET_ENDPOINT = "/api/ticket/submit";
            private const string EDIT_B2C_USER_ENDPOINT = "/api/user";
            /// <summary>
            /// Equal to EDIT_B2C_USER_ENDPOINT and to SettingsPath's MANAGE_USER_ENDPOINT, so
            /// EDIT_B2C_USER, CREATE_B2C_USER and MANAGE_USER all yield the same URL.
            /// </summary>
            private const string CREATE_B2C_USER_ENDPOINT = "/api/user";
            private const string GET_EDUCATIONAL_PLANS_ENDPOINT = "/api/educationalPlan";
            private const string LINK_EMAIL_WITH_SCHOOL_CODE = "/api/schoolCode";
            private const string RECOVER_CODE_WITH_EMAIL = "/api/schoolCode/recovery";

            /// <summary>
            /// Every property in this class is a getter that concatenates on each read, so each one
            /// follows HOST after a ChangeHost.
            /// </summary>
            public static string CHECK_ACTIVATION_CODE
            {
                get { return HOST + CHECK_ACTIVATION_CODE_ENDPOINT; }
            }

            public static string ADD_ACTIVATION_CODE
            {
                get { return HOST + ADD_ACTIVATION_CODE_ENDPOINT; }
            }

            public static string CREATE_HOME_ACCOUNT
            {
                get { return HOST + CREATE_HOME_ACCOUNT_ENDPOINT; }
            }

            public static string CREATE_USER
            {
                get { return HOST + CREATE_USER_ENDPOINT; }
            }

            public static string GET_SCHOOL_DATA
            {
                get { return HOST + GET_SCHOOL_DATA_ENDPOINT; }
            }

            public static string EDIT_CLASSROOM
            {
                get { return HOST + EDIT_CLASSROOM_ENDPOINT; }
            }

            public static string SEND_FLYERS
            {
                get { return HOST + SEND_FLYERS_ENDPOINT; }
            }

            public static string FORGET_PASSWORD
            {
                get { return HOST + FORGET_PASSWORD_ENDPOINT; }
            }

            public static string REGISTER_LICENCES
            {
                get { return HOST + REGISTER_LICENCES_ENDPOINT; }
            }

            public static string EDIT_SCHOOL_ACCOUNT
            {
                get { return HOST + EDIT_SCHOOL_ACCOUNT_ENDPOINT; }
            }

            public static string SEND_HELP_TICKET
            {
                get { return HOST + SEND_HELP_TICKET_ENDPOINT; }
            }

            public static string ACCOUNT_LOGIN
            {
                get { return HOST + ACCOUNT_LOGIN_ENDPOINT; }
            }

            public static string ALLERA_ACCOUNT_LOGIN
            {
                get { return HOST + ALLERA_ACCOUNT_LOGIN_ENDPOINT; }
            }

            public static string GET_INFO_BY_SCHOOL_CODE
            {
                get { return HOST + GET_INFO_BY_SCHOOL_CODE_ENDPOINT; }
            }

            public static string EDIT_B2C_USER
            {
                get { return HOST + EDIT_B2C_USER_ENDPOINT; }
            }

            public static string CREATE_B2C_USER
            {
                get { return HOST + CREATE_B2C_USER_ENDPOINT; }
            }

            public static string GET_EDUCATIONAL_PLANS
            {
                get { return HOST + GET_EDUCATIONAL_PLANS_ENDPOINT; }
            }

            public static string POST_EMAIL_WITH_SCHOOL_CODE
            {
                get { return HOST + LINK_EMAIL_WITH_SCHOOL_CODE; }
            }

            public static string POST_RECOVER_CODE_WITH_EMAIL
            {
                get { return HOST + RECOVER_CODE_WITH_EMAIL; }
            }

            public static string GET_SCHOOL_CODE_USERS_BY_EMAIL
            {
                get { return HOST + GET_SCHOOL_CODE_USERS_BY_EMAIL_ENDPOINT; }
            }
        }

        public static class SettingsPath
        {
            private const string SWITCH_LANGUAGE_ENDPOINT = "/api/account/switchLanguage";
            private const string MANAGE_USER_ENDPOINT = "/api/user";

            /// <summary>
            /// Both settings paths are getters over HOST, re-built on every read.
            /// </summary>
            public static string SWITCH_LANGUAGE
            {
                get { return HOST + SWITCH_LANGUAGE_ENDPOINT; }
            }

            public static string MANAGE_USER
            {
                get { return HOST + MANAGE_USER_ENDPOINT; }
            }

        }

        /// <summary>
        /// Api Paths for the main menu
        /// </summary>
        public static class HomePaths
        {
            private const string LOGIN_USER_ENDPOINT = "/api/user/authentication";

            public static string LOGIN_USER
            {
                get { return HOST + LOGIN_USER_ENDPOINT; }
            }
        }

        /// <summary>
        /// Api Paths for the session module
        /// </summary>
        public static class SessionModulePaths
        {
            //B2B
            private const string SEND_METRICS_B2B_ENDPOINT = "/api/session/complete";
            //B2C
            private const string SEND_METRICS_B2C_ENDPOINT = "/api/free/complete";
            //B2C
            private const string SEND_DEBUG_METRICS_ENDPOINT = "/api/applet/complete";
            private const string SELECT_APPLET_ENDPOINT = "/api/free/select";
            //B2B
            private const string GET_APPLET_INFO_ENDPOINT = "/api/activity";
            private const string EXPIRE_SESSION_ENDPOINT = "/api/session/expire_current";

            /// <summary>
            /// The B2B and B2C metrics paths differ only in their prefix; each getter re-reads
            /// HOST, so they follow a ChangeHost.
            /// </summary>
            public static string SEND_METRICS_B2B
            {
                get { return HOST + SEND_METRICS_B2B_ENDPOINT; }
            }

            public static string SEND_METRICS_B2C
            {
                get { return HOST + SEND_METRICS_B2C_ENDPOINT; }
            }

            public static string SEND_DEBUG_METRICS
            {
                get { return HOST + SEND_DEBUG_METRICS_ENDPOINT; }
            }

            public static string SELECT_APPLET
            {
                get { return HOST + SELECT_APPLET_ENDPOINT; }
            }

            public static string GET_APPLET_INFO
            {
                get { return HOST + GET_APPLET_INFO_ENDPOINT; }
            }

            public static string EXPIRE_SESSION
            {
                get { return HOST + EXPIRE_SESSION_ENDPOINT; }
            }

        }


        /// <summary>
        /// Api Paths for the city module
        /// </summary>
        public static class CityModulePaths
        {
            //CITY ITEMS
            private const string BUY_ITEM_ENDPOINT = "/api/city/buy_city_item";
            private const string MOVE_ITEM_ENDPOINT = "/api/city/move_city_item";
            private const string REMOVE_ITEM_ENDPOINT = "/api/city/remove_city_item";
            //CURRENCY
            private const string UPDATE_COINS_ENDPOINT = "/api/city/update_coins";
            private const string UPDATE_GEMS_ENDPOINT = "/api/city/update_gems";
            //DATA
            private const string COMPLETE_CITY_DATA_ENDPOINT = "/api/city/fetch_platform_data";
            private const string GET_SESSION_ENDPOINT = "/api/session/get";

            /// <summary>
            /// All city paths are getters, so each read rebuilds the URL from the current HOST.
            /// </summary>
            public static string BUY_ITEM
            {
                get { return HOST + BUY_ITEM_ENDPOINT; }
            }

            public static string MOVE_ITEM
            {
                get { return HOST + MOVE_ITEM_ENDPOINT; }
            }

            public static string REMOVE_ITEM
            {
                get { return HOST + REMOVE_ITEM_ENDPOINT; }
            }

            public static string UPDATE_COINS
            {
                get { return HOST + UPDATE_COINS_ENDPOINT; }
            }

            public static string UPDATE_GEMS
            {
                get { return HOST + UPDATE_GEMS_ENDPOINT; }
            }

            public static string COMPLETE_CITY_DATA
            {
                get { return HOST + COMPLETE_CITY_DATA_ENDPOINT; }
            }

            public static string GET_SESSION
            {
                get { return HOST + GET_SESSION_ENDPOINT; }
            }
        }

        /// <summary>
        /// Api Paths for feelings module
        /// </summary>
        public static class FeelingsModulePaths
        {
            private const string FEELINGS_CURRENT_SESSION_ENDPOINT = "/api/opinion/sendCurrent";
            private const string FEELINGS_LAST_SESSION_ENDPOINT = "/api/opinion/sendLast";

            /// <summary>
            /// Getters over HOST, so both opinion URLs follow a ChangeHost.
            /// </summary>
            public static string FEELINGS_CURRENT_SESSION
            {
                get { return HOST + FEELINGS_CURRENT_SESSION_ENDPOINT; }
            }

            public static string FEELINGS_LAST_SESSION
            {
                get { return HOST + FEELINGS_LAST_SESSION_ENDPOINT; }
            }
        }

        /// <summary>
        /// Api Paths for the fair module
        /// </summary>
        public static class FairModulePaths
        {
            private const string GET_FAIR_INFO_ENDPOINT = "/api/fair/get_fair_info";
            private const string BUY_FAIR_GROUP_ENDPOINT = "/api/fair/buy_fair_group";
            private const string COMPLETE_FAIR_LEVEL_ENDPOINT = "/api/fair/complete_fair_level";

            /// <summary>
            /// These are static fields, not getters: each concatenates HOST once when
            /// FairModulePaths is initialized, so a later ChangeHost leaves them holding the
            /// earlier host. Initializing them also reads HOST and thereby resolves and caches it.
            /// </summary>
            public static string GET_FAIR_INFO = HOST + GET_FAIR_INFO_ENDPOINT;
            public static string BUY_FAIR_GROUP = HOST + BUY_FAIR_GROUP_ENDPOINT;
            public static string COMPLETE_FAIR_LEVEL = HOST + COMPLETE_FAIR_LEVEL_ENDPOINT;
        }

        /// <summary>
        /// Api Paths for the Curriculum module
        /// </summary>
        public static class CurriculumModulePaths
        {
            private const string GET_CURRICULUM_ENDPOINT = "/api/statistics/curriculum/users/";

            /// <summary>
            /// Fixed once at class initialization like the fair fields; the endpoint ends in a
            /// slash, so whatever a caller appends lands directly after it as a further path
            /// segment.
            /// </summary>
            public static string GET_CURRICULUM = HOST + GET_CURRICULUM_ENDPOINT;
        }

        /// <summary>
        /// Api Paths for the Reports module
        /// </summary>
        public static class ReportsModulePaths
        {
            private const string GET_WEEKLY_DATA_ENDPOINT = "/api/statistics/weekly/users/";
            private const string GET_REPORT_DATA_ENDPOINT = "/api/statistics/report/users/";

            /// <summary>
            /// Both fields are fixed when ReportsModulePaths initializes and, like the curriculum
            /// path, end in a slash for the caller to extend.
            /// </summary>
            public static string GET_WEEKLY_DATA = HOST + GET_WEEKLY_DATA_ENDPOINT;
            public static string GET_REPORT_DATA = HOST + GET_REPORT_DATA_ENDPOINT;
        }

        /// <summary>
        /// Api Paths for the Testing module
        /// </summary>
        public static class TestingModulePaths
        {
            private const string GET_DEBUG_ACCOUNTS_INFO_ENDPOINT = "/api/debug/users";
            /// <summary>
            /// A getter, unlike the field-based classes around it, so it follows HOST after a
            /// ChangeHost.
            /// </summary>
            public static string GET_DEBUG_ACCOUNTS_INFO { get { return HOST + GET_DEBUG_ACCOUNTS_INFO_ENDPOINT; } }
        }

        /// <summary>
        /// Api Paths for the Notifications
        /// </summary>
        public static class NotificationsPaths
        {
            private const string POST_NOTIFICATIONS_ENDPOINT = "/api/notification";
            /// <summary>
            /// Also a getter, re-concatenated from HOST on every read.
            /// </summary>
            public static string POST_NOTIFICATIONS { get { return HOST + POST_NOTIFICATIONS_ENDPOINT; } }
        }

        /// <summary>
        /// Api Paths for the IAP
        /// </summary>
        public static class IAPModulePaths
        {
            #region PRIVATE ATTRIBUTES
            private const string GET_IOS_CATALOG_ENDPOINT = "/api/products/ios";
            private const string GET_ANDROID_CATALOG_ENDPOINT = "/api/products/android";
            private const string GET_IOS_VALIDATION_ENDPOINT = "/api/products/ios/{0}/receipt/validate";
            private const string GET_ANDROID_VALIDATION_ENDPOINT = "/api/products/android/{0}/receipt/validate";
            private const string GET_EXPIRATION_DATE_VALIDATION = "/api/products/subscription/check";
            public static string IOS_CATALOG_COMPLETE_ADDRESS = HOST + GET_IOS_CATALOG_ENDPOINT;
            public static string ANDROID_CATALOG_COMPLETE_ADDRESS = HOST + GET_ANDROID_CATALOG_ENDPOINT;
            /// <summary>
            /// The {0} placeholder survives into the stored address and must be filled before
            /// sending; for example string.Format with "abc" turns the iOS one into HOST followed
            /// by "/api/products/ios/abc/receipt/validate".
            /// </summary>
            public static string IOS_VALIDATION_COMPLETE_ADDRESS = HOST + GET_IOS_VALIDATION_ENDPOINT;
            public static string ANDROID_VALIDATION_COMPLETE_ADDRESS = HOST + GET_ANDROID_VALIDATION_ENDPOINT;
            #endregion
            /// <summary>
            /// Field fixed at first use of this class, like the addresses above it.
            /// </summary>
            public static string EXPIRATION_DATE_VALIDATION = HOST + GET_EXPIRATION_DATE_VALIDATION;
        }

        /// <summary>
        /// Api Paths for the Class Management
        /// </summary>
        public static class ClassManagementPaths
        {
            /// <summary>
            /// Most of these endpoints carry format placeholders that survive into the public
            /// fields below: {0} sits in the path, and the teacher delete path adds {1} for the
            /// force query value.
            /// </summary>
            private const string UPDATE_CLASSROOM_ENDPOINT = "/api/classrooms/{0}";
            private const string CREATE_CLASSROOM_ENDPOINT = "/api/classrooms";
            private const string UPDATE_CLASSROOM_STUDENTS_ENDPOINT = "/api/classrooms/{0}/users";
            private const string UPDATE_TEACHER_ENDPOINT = "/api/teachers/{0}";
            private const string DELETE_TEACHER_ENDPOINT = "/api/teachers/{0}?force={1}";
            private const string CREATE_TEACHER_ENDPOINT = "/api/teachers";
            private const string SET_REPORTS_MAIL_ENDPOINT = "/api/school/{0}";
            private const string DELETE_STUDENT_ENDPOINT = "/api/user/{0}";
            private const string SEND_SCHOOLCODES_ENDPOINT = "/api/classroom/{0}/send_school_codes";
            #region PUBLIC PROPERTIES

            /// <summary>
            /// Fields, fixed once at class initialization like the fair and IAP addresses, so they
            /// keep the HOST value read at that moment.
            /// </summary>
            public static string UPDATE_CLASSROOM = HOST + UPDATE_CLASSROOM_ENDPOINT;
            /// <summary>
            /// CREATE_CLASSROOM and CREATE_TEACHER carry no placeholder and can be sent as they
            /// are.
            /// </summary>
            public static string CREATE_CLASSROOM = HOST + CREATE_CLASSROOM_ENDPOINT;
            public static string UPDATE_CLASSROOM_STUDENTS = HOST + UPDATE_CLASSROOM_STUDENTS_ENDPOINT;
            public static string UPDATE_TEACHER = HOST + UPDATE_TEACHER_ENDPOINT;
            /// <summary>
            /// Example: string.Format with 7 and "true" yields HOST followed by
            /// "/api/teachers/7?force=true".
            /// </summary>
            public static string DELETE_TEACHER = HOST + DELETE_TEACHER_ENDPOINT;
            public static string CREATE_TEACHER = HOST + CREATE_TEACHER_ENDPOINT;
            public static string SET_REPORTS_MAIL = HOST + SET_REPORTS_MAIL_ENDPOINT;
            public static string DELETE_STUDENT = HOST + DELETE_STUDENT_ENDPOINT;
            public static string SEND_SCHOOCODES = HOST + SEND_SCHOOLCODES_ENDPOINT;

            #endregion
        }



    }
}
