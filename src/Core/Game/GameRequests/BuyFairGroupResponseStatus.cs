/*
 * Status reader for the fair-group purchase reply. The base constructor classifies the reply, and
 * the Generate methods supply the known body codes from the two nested enums.
 * GetSpecificStatusCodeAsEnum casts the stored body code to the enum that matches the general
 * category; for example, 400 with body code 2 gives ErrorStatusCodes.NotEnoughMoney.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Game.GameRequests
{
    public class BuyFairGroupResponseStatus : BaseResponseStatus
    {
        public BuyFairGroupResponseStatus(long statusCode, ResponseStatusMessage responseStatusMessage) : base(statusCode, responseStatusMessage)
        {
        }

        public override Enum GetSpecificStatusCodeAsEnum()
        {
            // Stays null when GeneralStatusCode is neither Ok nor KnownError. That happens when
            // the base constructor rejected the HTTP code and left it at 0.
            Enum eventStatusCode = null;
            switch (GeneralStatusCode)
            {
                case GeneralStatusCodes.Ok:
                    // An unrecognised body code leaves SpecificStatusCode at 0, which casts to an
                    // enum value with no named member.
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
            Ok = 1,
        }
        
        public enum ErrorStatusCodes
        {
            GroupAlreadyBought = 1,
            NotEnoughMoney = 2
        }

        protected override List<KeyValuePair<int, string>> GenerateOkStatusCodes()
        {
            var keyValuePairs = new List<KeyValuePair<int, string>>();
            foreach (OkStatusCodes eventType in Enum.GetValues(typeof(OkStatusCodes)).Cast<OkStatusCodes>())
            {
                // Each entry pairs a member's number with its name, e.g. (1, "Ok").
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
