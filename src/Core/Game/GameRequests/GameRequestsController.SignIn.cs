/*
 * Request groups for account creation, password recovery, school users, teachers, students,
 * classrooms, school data, sessions, applets, feelings and the fair. Each method sends one request
 * through RequestsController. Its response handler then turns the UnityWebRequest into what the
 * callback expects: a status built from the HTTP code and the body's responseStatus, a body parsed
 * by ReadData, or a flag from Succeeded. Some callbacks fire on every outcome with default data,
 * some only on success, and the feelings posts take none, so callers must know which kind they
 * hold.
 */
using System;
using System.Collections.Generic;
using Core.CityBuilder.Entities;
using Core.Game.Data;
using Core.Game.Entities.SessionsModule;
using Core.Game.Entities.UserManagement;
using Core.Game.Fair.Entities;
using Core.Game.Login.AlleraLogin.DataModel;
using Core.Others;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Core.Game.GameRequests
{
    /// <summary>
    /// Request groups of registration, recovery, users, school management, sessions, applets,
    /// feelings and the fair.
    /// </summary>
    public static partial class GameRequestsController
    {
        /// <summary>
        /// True only when there is neither a network error nor an HTTP error status. Used by the
        /// calls whose callbacks take a bool or fire only on success.
        /// </summary>
        private static bool Succeeded(UnityWebRequest response)
        {
            return !response.isNetworkError && !response.isHttpError;
        }

        /// <summary>
        /// Unlike most groups here, this one sends its request with the third argument false, as
        /// the login and country-routing calls also do.
        /// </summary>
        public static class RegisterRequests
        {
            /// <summary>
            /// Sent as the request body; its field names are the keys the server reads.
            /// </summary>
            [Serializable]
            public class AccountRequestData
            {
                [Serializable]
                public class UserRequestData
                {
                    public string name;
                    public string surname;
                    public string birthday;
                    public string sex;
                    public EducationalPlan educationalPlan;
                }

                /// <summary>
                /// The account's own credentials; users lists the children created with it.
                /// </summary>
                public Account account;
                /// <summary>
                /// Numeric account type, sent as given.
                /// </summary>
                public int type;
                public UserRequestData[] users;
                public string deviceId;
                public string socialMediaType;
                public string token;
                public string countryCode;
            }

            /// <summary>token of the new account; context (the account's e-mail) when it exists.</summary>
            [Serializable]
            public class AccountResponseData
            {
                public string token;
                public LoginRequests.LoginContext context;
            }

            /// <summary>
            /// The request data is handed back with the result, so one callback can serve several
            /// pending creations.
            /// </summary>
            public static void CreateAccount(AccountRequestData requestData, UnityAction<AccountRequestData, RegisterResponseStatus, AccountResponseData> callback)
            {
                RequestsController.SendPostRequest(RequestPaths.LoginPaths.CREATE_HOME_ACCOUNT, requestData, false, response =>
                {
                    // The callback fires on every outcome. On failure the status carries the HTTP
                    // code with code 0 and the request error when the body has no responseStatus,
                    // and the data is an empty AccountResponseData.
                    callback?.Invoke(requestData, new RegisterResponseStatus(response.responseCode, ReadStatus(response)), ReadData<AccountResponseData>(response));
                });
            }
        }

        public static class RecoveryRequests
        {
            [Serializable]
            public class RecoveryRequestData
            {
                public string email;
            }

            /// <summary>
            /// Only a status comes back; the body has no data to read.
            /// </summary>
            public static void RecoverPassword(RecoveryRequestData requestData, UnityAction<RecoveryResponseStatus> callback)
            {
                RequestsController.SendPostRequest(RequestPaths.LoginPaths.FORGET_PASSWORD, requestData, false, response =>
                {
                    callback?.Invoke(new RecoveryResponseStatus(response.responseCode, ReadStatus(response)));
                });
            }
        }

        public static class UserManagementRequests
        {
            [Serializable]
            public class SchoolCodeUsersResponseData
            {
                /// <summary>
                /// Starts empty, so ReadData's fallback object gives zero school codes rather than
                /// null.
                /// </summary>
                public AlleraLoginDataModel[] schoolCodes = new AlleraLoginDataModel[0];
            }

            /// <summary>The school codes (and their users) linked to an e-mail.</summary>
            public static void GetAllSchoolCodeUsers(string email, UnityAction<SchoolCodeUsersResponseData> callback)
            {
                var query = new Dictionary<string, string>() { { "email", Uri.EscapeDataString(email ?? string.Empty) } };
                RequestsController.SendGetRequest(RequestPaths.LoginPaths.GET_SCHOOL_CODE_USERS_BY_EMAIL, query, null, true, response =>
                {
                    // The callback fires on every outcome; a failure yields an empty schoolCodes
                    // array.
                    callback?.Invoke(ReadData<SchoolCodeUsersResponseData>(response));
                });
            }
        }

        /// <summary>
        /// Teacher create, update and delete for the school account.
        /// </summary>
        public static class TeacherRequests
        {
            [Serializable]
            public class CreateTeacherRequestData
            {
                public string name;
                public string surname;
                public string email;
                /// <summary>
                /// Numeric account reference, sent as given.
                /// </summary>
                public int account;
                public bool active;
            }

            /// <summary>
            /// Not marked Serializable: it is never sent as a body and is only read to build the
            /// delete URL.
            /// </summary>
            public class DeleteTeacherRequestData
            {
                public Teacher Teacher;
                public bool ForceDelete;
            }

            [Serializable]
            public class TeacherResponseData
            {
                public Teacher teacher;
            }

            public static void CreateTeacher(CreateTeacherRequestData requestData, UnityAction<Teacher> callback)
            {
                RequestsController.SendPostRequest(RequestPaths.ClassManagementPaths.CREATE_TEACHER, requestData, true, response =>
                {
                    // On failure ReadData gives a fresh TeacherResponseData whose teacher is null,
                    // and that null is passed on.
                    callback?.Invoke(ReadData<TeacherResponseData>(response).teacher);
                });
            }

            public static void UpdateTeacher(Teacher teacher, UnityAction<Teacher> callback)
            {
                // teacher.id fills the path's first format slot, and the whole teacher is sent as
                // the body.
                RequestsController.SendPutRequest(string.Format(RequestPaths.ClassManagementPaths.UPDATE_TEACHER, teacher.id), teacher, true, response =>
                {
                    callback?.Invoke(ReadData<TeacherResponseData>(response).teacher);
                });
            }

            public static void DeleteTeacher(DeleteTeacherRequestData requestData, UnityAction<bool> callback = null)
            {
                // bool.ToString gives "True" or "False", so ForceDelete is lowered to "true" or
                // "false" before it fills the second slot.
                var url = string.Format(RequestPaths.ClassManagementPaths.DELETE_TEACHER, requestData.Teacher.id, requestData.ForceDelete.ToString().ToLowerInvariant());
                // There is no body, and the optional callback gets only the success flag.
                RequestsController.SendDeleteRequest(url, null, true, response => callback?.Invoke(Succeeded(response)));
            }
        }

        public static class StudentsRequests
        {
            /// <summary>
            /// The callback takes no arguments and fires only on success, so a failure is silent to
            /// the caller.
            /// </summary>
            public static void DeleteStudent(User student, UnityAction callback)
            {
                RequestsController.SendDeleteRequest(string.Format(RequestPaths.ClassManagementPaths.DELETE_STUDENT, student.id), null, true, response =>
                {
                    // A refused delete keeps the student where it is.
                    if (Succeeded(response)) callback?.Invoke();
                });
            }
        }

        public static class ClassroomRequests
        {
            [Serializable]
            public class ClassroomResponseData
            {
                /// <summary>
                /// The created or updated classroom as the server returns it.
                /// </summary>
                public Classroom classroom;
            }

            /// <summary>The school's classrooms and free licences by course after the change.</summary>
            [Serializable]
            public class UpdateClassroomStudentsResponseData
            {
                /// <summary>
                /// Keyed by course, each value a count of free licences.
                /// </summary>
                public Dictionary<string, int> licencesByCourse = new Dictionary<string, int>();
                public Classroom[] classrooms = new Classroom[0];
            }

            public static void CreateClassroom(Classroom classroom, UnityAction<Classroom> callback)
            {
                RequestsController.SendPostRequest(RequestPaths.ClassManagementPaths.CREATE_CLASSROOM, classroom, true, response =>
                {
                    // Fires only on success, so the caller never receives the empty classroom a
                    // failed parse would give.
                    if (Succeeded(response)) callback?.Invoke(ReadData<ClassroomResponseData>(response).classroom);
                });
            }

            public static void UpdateClassroom(Classroom classroom, UnityAction<Classroom> callback)
            {
                RequestsController.SendPutRequest(string.Format(RequestPaths.ClassManagementPaths.UPDATE_CLASSROOM, classroom.id), classroom, true, response =>
                {
                    // Unlike CreateClassroom, this callback fires on every outcome, with a null
                    // classroom on failure.
                    callback?.Invoke(ReadData<ClassroomResponseData>(response).classroom);
                });
            }

            public static void UpdateClassroomStudents(Classroom classroom, UnityAction<UpdateClassroomStudentsResponseData> callback)
            {
                // classroom.id fills the path slot, and the whole classroom, including its
                // students, is the body.
                RequestsController.SendPutRequest(string.Format(RequestPaths.ClassManagementPaths.UPDATE_CLASSROOM_STUDENTS, classroom.id), classroom, true, response =>
                {
                    // A refused update hands back no classrooms: the caller's would be replaced by none.
                    if (Succeeded(response)) callback?.Invoke(ReadData<UpdateClassroomStudentsResponseData>(response));
                });
            }
        }

        /// <summary>
        /// School data read after a school account signs in, and the school's report e-mail
        /// setting.
        /// </summary>
        public static class SchoolRequests
        {
            /// <summary>The signed-in school with its courses, free licences by course, teachers and classrooms.</summary>
            [Serializable]
            public class SchoolDataResponseData
            {
                public School school;
                public Course[] courses = new Course[0];
                public Dictionary<string, int> licencesByCourse = new Dictionary<string, int>();
                public Teacher[] teachers = new Teacher[0];
                public Classroom[] classrooms = new Classroom[0];
            }

            /// <summary>A refused request hands back no school and empty lists.</summary>
            public static void GetSchoolData(UnityAction<SchoolDataResponseData> callback)
            {
                // Casting null to UploadHandler picks the overload that takes an upload handler.
                RequestsController.SendGetRequest(RequestPaths.LoginPaths.GET_SCHOOL_DATA, (UploadHandler)null, true, response =>
                {
                    callback?.Invoke(ReadData<SchoolDataResponseData>(response));
                });
            }

            [Serializable]
            public class SetReportsMailsRequestData
            {
                public bool sendReports;
            }

            /// <summary>Whether the school of the signed-in account gets the report e-mails.</summary>
            public static void SetReportsMails(SetReportsMailsRequestData requestData, UnityAction<bool> callback = null)
            {
                // AccountData.SchoolInformation must already be set, as a school account's sign-in
                // does, because the school id is read before anything is sent.
                var url = string.Format(RequestPaths.ClassManagementPaths.SET_REPORTS_MAIL, AccountData.SchoolInformation.School.id);
                // The callback is optional and gets only the success flag.
                RequestsController.SendPutRequest(url, requestData, true, response => callback?.Invoke(Succeeded(response)));
            }
        }

        public static class SchoolcodesRequest
        {
            /// <summary>Mails the school codes of a classroom's students to the school.</summary>
            public static void SendSchoolcodes(string classroomId, UnityAction<bool> callback)
            {
                // classroomId fills the path's format slot, and no body is sent.
                RequestsController.SendPostRequest(string.Format(RequestPaths.ClassManagementPaths.SEND_SCHOOCODES, classroomId), (UploadHandler)null, true, response =>
                {
                    callback?.Invoke(Succeeded(response));
                });
            }
        }

        public static class SessionRequests
        {
            /// <summary>Ends the current session, so the next one asked for is new.</summary>
            public static void ExpireSession(UnityAction callback)
            {
                // The callback fires whatever the outcome, so the caller cannot tell whether the
                // session was ended.
                RequestsController.SendPostRequest(RequestPaths.SessionModulePaths.EXPIRE_SESSION, (UploadHandler)null, true, response =>
                {
                    callback?.Invoke();
                });
            }
        }

        /// <summary>
        /// Data shapes only; this group sends no request of its own.
        /// </summary>
        public static class ReportsRequests
        {
            /// <summary>A content of a report category and the grade reached in it.</summary>
            [Serializable]
            public class Contents
            {
                public string name;
                /// <summary>
                /// Grade reached in the content, as a fractional number.
                /// </summary>
                public float grade;
            }

            /// <summary>An activity of the curriculum as the reports list it.</summary>
            [Serializable]
            public class Activities
            {
                public string sceneName;
                /// <summary>
                /// Pack number here is an int, while GetAppletPackInfo takes pack as a string.
                /// </summary>
                public int pack;
                public string variation;
            }
        }

        public static class AppletRequests
        {
            /// <summary>
            /// Filled from the applet info response; a failed request leaves codeName null and both
            /// durations zero.
            /// </summary>
            [Serializable]
            public class AppletPackInfoResponseData
            {
                public string codeName;
                public int minDuration;
                public int maxDuration;
            }

            public static void GetAppletPackInfo(string sceneName, string pack, UnityAction<AppletPackInfoResponseData> callback)
            {
                // Both values are escaped for the query. Uri.EscapeDataString throws on null, so
                // sceneName and pack must not be null.
                var query = new Dictionary<string, string>() { { "sceneName", Uri.EscapeDataString(sceneName) }, { "pack", Uri.EscapeDataString(pack) } };
                RequestsController.SendGetRequest(RequestPaths.SessionModulePaths.GET_APPLET_INFO, query, null, true, response =>
                {
                    // The callback fires on every outcome with the parsed or default data.
                    callback?.Invoke(ReadData<AppletPackInfoResponseData>(response));
                });
            }

            /// <summary>Free play (no session) completes on the free endpoint, a session's activity on the session one.</summary>
            public static void SendUserMetrics(UserAppletMetrics metrics, bool isFreePlay, UnityAction<bool> callback)
            {
                // The metrics object is sent unchanged to whichever endpoint applies, and the
                // callback gets only the success flag.
                var url = isFreePlay ? RequestPaths.SessionModulePaths.SEND_METRICS_B2C : RequestPaths.SessionModulePaths.SEND_METRICS_B2B;
                RequestsController.SendPostRequest(url, metrics, true, response => callback?.Invoke(Succeeded(response)));
            }
        }

        /// <summary>
        /// Fire-and-forget posts of the child's feelings before and after a session.
        /// </summary>
        public static class FeelingsRequests
        {
            /// <summary>How the child feels before playing.</summary>
            [Serializable]
            public class PreSessionFeelingsRequest
            {
                /// <summary>
                /// Sent as the member's name through ToString, so Happy is posted as "Happy";
                /// renaming a member changes the value sent.
                /// </summary>
                public enum FeelingType
                {
                    Happy,
                    Sad
                }

                /// <summary>
                /// Holds the FeelingType name, not its number.
                /// </summary>
                public string feeling;
            }

            /// <summary>How the last session felt.</summary>
            [Serializable]
            public class PostSessionFeelingsRequest
            {
                /// <summary>
                /// Also sent by name, so TooEasy is posted as "TooEasy".
                /// </summary>
                public enum FeelingType
                {
                    Happy,
                    TooEasy,
                    TooHard
                }

                public string feeling;
            }

            public static void SendPreSessionFeelings(PreSessionFeelingsRequest.FeelingType feelingType)
            {
                // Passes null as the callback, so neither success nor failure is observed.
                RequestsController.SendPostRequest(RequestPaths.FeelingsModulePaths.FEELINGS_CURRENT_SESSION,
                    new PreSessionFeelingsRequest() { feeling = feelingType.ToString() }, true, null);
            }

            public static void SendPostSessionFeelings(PostSessionFeelingsRequest.FeelingType feelingType)
            {
                // Same fire-and-forget post as the pre-session one, to the last-session path.
                RequestsController.SendPostRequest(RequestPaths.FeelingsModulePaths.FEELINGS_LAST_SESSION,
                    new PostSessionFeelingsRequest() { feeling = feelingType.ToString() }, true, null);
            }
        }

        /// <summary>
        /// Fair data, group purchases and level completion. Each callback gets a typed status and a
        /// parsed body on every outcome.
        /// </summary>
        public static class FairRequests
        {
            [Serializable]
            public class GetFairDataResponseData
            {
                /// <summary>
                /// Field names start with capitals because JsonUtility matches JSON keys by exact
                /// field name.
                /// </summary>
                public FairStaticDataEntity FairStaticData;
                public FairDynamicDataEntity FairDynamicData;
            }

            [Serializable]
            public class BuyFairGroupRequestData
            {
                public int groupId;
            }

            [Serializable]
            public class BuyFairGroupResponseData
            {
                public FairDynamicDataEntity FairDynamicData;
                /// <summary>
                /// Currencies after the purchase, returned with the fair's new dynamic data.
                /// </summary>
                public CurrenciesEntity currencyEntity;
            }

            [Serializable]
            public class CompleteFairLevelRequestData
            {
                public int groupId;
                public int pack;
                public bool isPerfect;
            }

            [Serializable]
            public class CompleteFairLevelResponseData
            {
                public FairDynamicDataEntity FairDynamicData;
                public CurrenciesEntity currencyEntity;
                /// <summary>
                /// Whether the level had already given its gem before this completion.
                /// </summary>
                public bool previouslyHadGem;
            }

            public static void GetFairData(Action<GetFairInfoResponseStatus, GetFairDataResponseData> callback)
            {
                RequestsController.SendGetRequest(RequestPaths.FairModulePaths.GET_FAIR_INFO, (UploadHandler)null, true, response =>
                {
                    // Both values are built from the same response; on failure the data is an
                    // empty GetFairDataResponseData whose fields are unset.
                    callback?.Invoke(new GetFairInfoResponseStatus(response.responseCode, ReadStatus(response)), ReadData<GetFairDataResponseData>(response));
                });
            }

            public static void BuyFairGroup(int groupId, Action<BuyFairGroupResponseStatus, BuyFairGroupResponseData> callback)
            {
                // Only the group id is posted.
                RequestsController.SendPostRequest(RequestPaths.FairModulePaths.BUY_FAIR_GROUP, new BuyFairGroupRequestData() { groupId = groupId }, true, response =>
                {
                    callback?.Invoke(new BuyFairGroupResponseStatus(response.responseCode, ReadStatus(response)), ReadData<BuyFairGroupResponseData>(response));
                });
            }

            /// <summary>pack counts from 1, as the server numbers them.</summary>
            public static void CompleteFairLevel(int groupId, int pack, bool isPerfect, Action<CompleteFairLevelResponseStatus, CompleteFairLevelResponseData> callback)
            {
                // isPerfect is passed through unchanged.
                var requestData = new CompleteFairLevelRequestData() { groupId = groupId, pack = pack, isPerfect = isPerfect };
                RequestsController.SendPostRequest(RequestPaths.FairModulePaths.COMPLETE_FAIR_LEVEL, requestData, true, response =>
                {
                    callback?.Invoke(new CompleteFairLevelResponseStatus(response.responseCode, ReadStatus(response)), ReadData<CompleteFairLevelResponseData>(response));
                });
            }
        }
    }
}
