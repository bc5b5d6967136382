/*
 * Status reader for recovery replies. The nested enums list one Ok body code (1, EmailSent) and
 * one error body code (1, GeneralError). The Generate methods turn these into the base class
 * tables, and GetSpecificStatusCodeAsEnum returns the validated code as the enum for its category.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Game.GameRequests
{
    public class RecoveryResponseStatus : BaseResponseStatus
    {
        public RecoveryResponseStatus(long statusCode, ResponseStatusMessage responseStatusMessage) : base(statusCode, responseStatusMessage)
        {
        }

        public override Enum GetSpecificStatusCodeAsEnum()
        {
            // Null when the base constructor could not classify the HTTP code; the default branch
            // logs before null is returned.
            Enum eventStatusCode = null;
            switch (GeneralStatusCode)
            {
                case GeneralStatusCodes.Ok:
                    // Body code 1 on a 200 reply gives EmailSent. An unlisted code was logged
                    // earlier and arrives here as 0.
                    eventStatusCode = (OkStatusCodes) SpecificStatusCode;
                    break;
                case GeneralStatusCodes.KnownError:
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
            EmailSent = 1
        }
        
        public enum ErrorStatusCodes
        {
            GeneralError = 1
        }

        protected override List<KeyValuePair<int, string>> GenerateOkStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (OkStatusCodes eventType in Enum.GetValues(typeof(OkStatusCodes)).Cast<OkStatusCodes>())
            {
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }

        protected override List<KeyValuePair<int, string>> GenerateErrorStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (ErrorStatusCodes eventType in Enum.GetValues(typeof(ErrorStatusCodes)).Cast<ErrorStatusCodes>())
            {
                // Yields a single pair, (1, "GeneralError"), for the error table.
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }
    }
}
