/*
 * Serializable request body carrying a single email address.
 */
using System;

namespace Core.Game.Login.Allera.RequestData
{
    [Serializable]
    public class LinkSchoolCodeRequest
    {
        public string email;
    }
}
