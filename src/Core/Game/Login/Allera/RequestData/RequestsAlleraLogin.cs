using Core.Others;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace Core.Game.Login.Allera.RequestData
{
    /// <summary>
    /// School-code requests. The callbacks get the finished request.
    /// </summary>
    public static class GameRequestsController
    {
        public static class RequestsAlleraLogin
        {
            /// <summary>Links an e-mail to a school code.</summary>
            public static void SendLinkEmailWithCodeRequest(string code, string email, UnityAction<UnityWebRequest> callback)
            {
                RequestsController.SendPostRequest(RequestPaths.LoginPaths.POST_EMAIL_WITH_SCHOOL_CODE + "/" + code,
                    new LinkSchoolCodeRequest() { email = email }, true, callback);
            }

            /// <summary>Mails the school codes linked to an e-mail.</summary>
            public static void SendRecoveryCodeToEmailRequest(string email, UnityAction<UnityWebRequest> callback)
            {
                RequestsController.SendPostRequest(RequestPaths.LoginPaths.POST_RECOVER_CODE_WITH_EMAIL,
                    new RecoverySchoolCodeRequest() { email = email }, false, callback);
            }
        }
    }
}
