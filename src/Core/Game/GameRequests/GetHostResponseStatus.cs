/*
 * Status reader for the host reply, built the same way as the other reply status classes. Two
 * Generate methods supply the known body codes, and the base constructor validates the reply
 * against them. GetSpecificStatusCodeAsEnum returns the stored code as OkStatusCodes for 200 or as
 * ErrorStatusCodes for 400.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Serialization;

namespace Core.Game.GameRequests
{
    public partial class GetHostResponseStatus : BaseResponseStatus
    {
        public GetHostResponseStatus(long statusCode, ResponseStatusMessage responseStatusMessage) : base(statusCode, responseStatusMessage)
        {
        }

        public override Enum GetSpecificStatusCodeAsEnum()
        {
            // Left null, with an error logged, when the reply's HTTP code was not recognised.
            Enum eventStatusCode = null;
            switch (GeneralStatusCode)
            {
                case GeneralStatusCodes.Ok:
                    eventStatusCode = (OkStatusCodes) SpecificStatusCode;
                    break;
                case GeneralStatusCodes.KnownError:
                    // The cast does not check membership, so an unrecognised body code arrives
                    // here as 0.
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
                // Each pair is a member's number and name, e.g. (1, "Ok"). A repeated number would
                // make the base dictionary's Add throw.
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
