/*
 * Reads the status of a fair info reply. The base class builds Ok and error tables from this
 * partial class's OkStatusCodes and ErrorStatusCodes through the Generate methods. It records the
 * reply body code when the table for its category holds that code, and GetSpecificStatusCodeAsEnum
 * then casts the code to the matching enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Game.GameRequests
{
    public partial class GetFairInfoResponseStatus : BaseResponseStatus
    {
        public GetFairInfoResponseStatus(long statusCode, ResponseStatusMessage responseStatusMessage) : base(statusCode, responseStatusMessage)
        {
        }

        public override Enum GetSpecificStatusCodeAsEnum()
        {
            Enum eventStatusCode = null;
            switch (GeneralStatusCode)
            {
                case GeneralStatusCodes.Ok:
                    // A 200 reply whose body code is 1 yields OkStatusCodes.Ok. Any other Ok body
                    // code was logged earlier and is cast from 0.
                    eventStatusCode = (OkStatusCodes) SpecificStatusCode;
                    break;
                case GeneralStatusCodes.KnownError:
                    eventStatusCode = (ErrorStatusCodes) SpecificStatusCode;
                    break;
                default:
                    // GeneralStatusCode is 0 here only when the base constructor rejected the HTTP
                    // code, so this logs 0 and returns null.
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
