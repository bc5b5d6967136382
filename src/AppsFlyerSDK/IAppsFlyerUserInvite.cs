/*
 * Callbacks that report a generated invite link, a failure message, or a generated open-store
 * link, each as a string.
 */
using UnityEngine;

namespace AppsFlyerSDK
{
    internal interface IAppsFlyerUserInvite  {
        void onInviteLinkGenerated (string link);
        void onInviteLinkGeneratedFailure (string error);
        void onOpenStoreLinkGenerated (string link);
    }
}
