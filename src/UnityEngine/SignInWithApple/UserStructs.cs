/*
 * Data for Sign in with Apple: the credential state, the user info returned by sign-in including
 * an error field, and the status of real-user detection.
 */
using UnityEngine;

namespace UnityEngine.SignInWithApple
{
    public enum UserCredentialState
    {
        Revoked = 0,
        Authorized = 1,
        NotFound = 2
    }

    public struct UserInfo
    {
        public string userId;
        public string email;
        public string displayName;
        public string idToken;
        public string error;
        public UserDetectionStatus userDetectionStatus;
    }

    public enum UserDetectionStatus
    {
        LikelyReal = 0,
        Unknown = 1,
        Unsupported = 2
    }
}
