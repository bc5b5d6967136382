/*
 * Status reader for registration replies. After the base constructor validates the reply against
 * tables built from the nested enums, GetSpecificStatusCodeAsEnum returns the body code as
 * OkStatusCodes for 200 or as ErrorStatusCodes for 400. With these enums, 200 with 1 means
 * NewAccount and 400 with 1 means EmailAlreadyExists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Game.GameRequests
{
    public class RegisterResponseStatus : BaseResponseStatus
    {
        public RegisterResponseStatus(long statusCode, ResponseStatusMessage responseStatusMessage) : base(statusCode, responseStatusMessage)
        {
        }

        public override Enum GetSpecificStatusCodeAsEnum()
        {
            // Returned as null when the HTTP code was not classified.
            Enum eventStatusCode = null;
            switch (GeneralStatusCode)
            {
                case GeneralStatusCodes.Ok:
                    eventStatusCode = (OkStatusCodes) SpecificStatusCode;
                    break;
                case GeneralStatusCodes.KnownError:
                    eventStatusCode = (ErrorStatusCodes) SpecificStatusCode;
                    break;
                default:
                    // Logs the general code, which is 0 here when the base class rejected the HTTP
                    // code.
                    LogUnhandledType("Unknown case error. GeneralStatusCode: ", (int) GeneralStatusCode);
                    break;
            }
            return eventStatusCode;
        }

        public enum OkStatusCodes
        {
            NewAccount = 1
        }
        
        public enum ErrorStatusCodes
        {
            EmailAlreadyExists = 1
        }

        protected override List<KeyValuePair<int, string>> GenerateOkStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (OkStatusCodes eventType in Enum.GetValues(typeof(OkStatusCodes)).Cast<OkStatusCodes>())
            {
                // Each member becomes a (number, name) pair; here that is only (1, "NewAccount").
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }

        protected override List<KeyValuePair<int, string>> GenerateErrorStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (ErrorStatusCodes eventType in Enum.GetValues(typeof(ErrorStatusCodes)).Cast<ErrorStatusCodes>())
            {
                // Here that is only (1, "EmailAlreadyExists").
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }
    }
}
