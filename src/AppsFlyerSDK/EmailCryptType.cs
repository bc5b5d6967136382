using UnityEngine;

namespace AppsFlyerSDK
{
    // enum of email crypt types to use, new for 2018! See http://support.appsflyer.com/hc/en-us/articles/207034346#hashing_pii 
    // default is EMAIL_CRYPT_TYPE_NONE (no encryption needed).
    public enum EmailCryptType
    {
        /// <summary>
        /// Emails are sent to AppsFlyer unhashed.
        /// </summary>
        EmailCryptTypeNone = 0,
        /// <summary>
        /// Emails are hashed with SHA-256 before they are sent.
        /// </summary>
        EmailCryptTypeSHA256 = 1,
    }
}
