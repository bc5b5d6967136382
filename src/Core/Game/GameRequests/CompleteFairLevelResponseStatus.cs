/*
 * Status reader for the completed fair level reply, built on the base class. The Generate methods
 * turn the nested enums into lookup tables. GetSpecificStatusCodeAsEnum returns the stored body
 * code as OkStatusCodes or ErrorStatusCodes, depending on the general category.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Game.GameRequests
{
    public class CompleteFairLevelResponseStatus : BaseResponseStatus
    {
        public CompleteFairLevelResponseStatus(long statusCode, ResponseStatusMessage responseStatusMessage) : base(statusCode, responseStatusMessage)
        {
        }

        public override Enum GetSpecificStatusCodeAsEnum()
        {
            // Returned as null when the general category is neither Ok nor KnownError.
            Enum eventStatusCode = null;
            switch (GeneralStatusCode)
            {
                case GeneralStatusCodes.Ok:
                    eventStatusCode = (OkStatusCodes) SpecificStatusCode;
                    break;
                case GeneralStatusCodes.KnownError:
                    // Error code 4 maps to ActivityNotUnlocked. A 400 reply with any other body
                    // code was already logged by the base constructor and is cast from 0 here.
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
            ActivityCompleted = 1,
        }
        
        public enum ErrorStatusCodes
        {
            ActivityNotUnlocked = 4,
        }

        protected override List<KeyValuePair<int, string>> GenerateOkStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (OkStatusCodes eventType in Enum.GetValues(typeof(OkStatusCodes)).Cast<OkStatusCodes>())
            {
                // Pairs such as (1, "ActivityCompleted") form the Ok table that the base
                // constructor checks.
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }

        protected override List<KeyValuePair<int, string>> GenerateErrorStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (ErrorStatusCodes eventType in Enum.GetValues(typeof(ErrorStatusCodes)).Cast<ErrorStatusCodes>())
            {
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }
    }
}
