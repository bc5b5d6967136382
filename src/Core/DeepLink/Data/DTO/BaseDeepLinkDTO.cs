/*
 * JSON shape read by JsonUtility; deepLinkID must name a DeepLinkType member.
 */
using System;

namespace Core.DeepLink.Data.DTO
{
    [Serializable]
    public class BaseDeepLinkDTO
    {
        public string deepLinkID;

    }
}
