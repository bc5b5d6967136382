/*
 * Status reader for the country code reply. The base constructor classifies the reply against
 * tables produced by the two Generate methods, and GetSpecificStatusCodeAsEnum returns the body
 * code as the enum for its category. The only Ok body code is 1; error codes come from the
 * ErrorStatusCodes enum of this partial class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Others;

namespace Core.Game.GameRequests
{
    public partial class GetCountryCodeResponseStatus : BaseResponseStatus
    {
        public GetCountryCodeResponseStatus(long statusCode, ResponseStatusMessage responseStatusMessage) : base(statusCode, responseStatusMessage)
        {
        }

        public override Enum GetSpecificStatusCodeAsEnum()
        {
            // Null is returned, after logging, when the reply's HTTP code was neither 200 nor 400.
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
                    LogUnhandledType("Unknown error when retrieving Specific enum type. GeneralStatusCode: ", (int) GeneralStatusCode);
                    break;
            }
            return eventStatusCode;
        }

        public enum OkStatusCodes
        {
            Ok = 1
        }

        protected override List<KeyValuePair<int, string>> GenerateOkStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (OkStatusCodes eventType in Enum.GetValues(typeof(OkStatusCodes)).Cast<OkStatusCodes>())
            {
                // Builds one (number, name) pair per enum member, e.g. (1, "Ok").
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }

        protected override List<KeyValuePair<int, string>> GenerateErrorStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (ErrorStatusCodes eventType in Enum.GetValues(typeof(ErrorStatusCodes)).Cast<ErrorStatusCodes>())
            {
                // Does the same for errors. The base constructor adds these pairs to its
                // dictionary, which throws on a repeated number.
                keyValuePairs.Add(new KeyValuePair<int, string>((int) eventType, eventType.ToString()));
            }

            return keyValuePairs;
        }
    }
}
