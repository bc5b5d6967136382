/*
 * Status reader for login replies. The base constructor sorts the reply into Ok or KnownError and
 * checks its body code against tables built here from the nested enums;
 * GetSpecificStatusCodeAsEnum then returns that code typed by category. Ok and error codes both
 * use the number 1, so the category decides the meaning: 200 with 1 is LoggedInPreviousAccount,
 * and 400 with 1 is AccountDoesNotExist.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Game.GameRequests
{
    public class LoginResponseStatus : BaseResponseStatus
    {
        public LoginResponseStatus(long statusCode, ResponseStatusMessage responseStatusMessage) : base(statusCode, responseStatusMessage)
        {
        }

        public override Enum GetSpecificStatusCodeAsEnum()
        {
            // Stays null when the HTTP code was neither 200 nor 400.
            Enum eventStatusCode = null;
            switch (GeneralStatusCode)
            {
                case GeneralStatusCodes.Ok:
                    eventStatusCode = (OkStatusCodes) SpecificStatusCode;
                    break;
                case GeneralStatusCodes.KnownError:
                    // Example: a 400 reply with body code 2 returns InvalidCredentials.
                    eventStatusCode = (ErrorStatusCodes) SpecificStatusCode;
                    break;
                default:
                    LogUnhandledType("Unknown error when retrieving Specific enum type. GeneralStatusCode: ", (int) GeneralStatusCode);
                    break;
            }
            return eventStatusCode;
        }

        public enum OkStatusCodes
        {
            LoggedInPreviousAccount = 1
        }
        
        public enum ErrorStatusCodes
        {
            AccountDoesNotExist = 1,
            InvalidCredentials = 2
        }

        protected override List<KeyValuePair<int, string>> GenerateOkStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (OkStatusCodes eventType in Enum.GetValues(typeof(OkStatusCodes)).Cast<OkStatusCodes>())
            {
                // Produces pairs such as (1, "LoggedInPreviousAccount") for the base Ok table.
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }

        protected override List<KeyValuePair<int, string>> GenerateErrorStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (ErrorStatusCodes eventType in Enum.GetValues(typeof(ErrorStatusCodes)).Cast<ErrorStatusCodes>())
            {
                // Produces (1, "AccountDoesNotExist") and (2, "InvalidCredentials").
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }
    }
}
