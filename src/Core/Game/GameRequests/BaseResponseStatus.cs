/*
 * Base class that turns a server reply into two levels of status. The HTTP-style code picks a
 * general category, Ok or KnownError. The reply body's code is then checked against per-category
 * tables that each subclass builds from its own enums. The constructor does all of this: it builds
 * both tables through the abstract Generate methods, classifies the code, stores the body code
 * when the table knows it, and reports any mismatch through ErrorManager. Subclasses expose the
 * result through GetSpecificStatusCodeAsEnum.
 */
using System.Collections.Generic;
using Core.Others;

namespace Core.Game.GameRequests
{
    public abstract class BaseResponseStatus
    {
        protected Dictionary<int, string> _okStatusCodes;
        protected Dictionary<int, string> _errorStatusCodes;

        public BaseResponseStatus(long statusCodeLong, ResponseStatusMessage responseStatusMessage)
        {
            int statusCode = (int)statusCodeLong;
            // Runs the subclass Generate overrides from the base constructor, before any subclass
            // constructor body has run, so those overrides must not rely on subclass fields.
            InitStatusCodeDictionaries();
            // Example: 200 with body code 1 stores 1. 404 is not a GeneralStatusCodes value, so it
            // is only logged, and GeneralStatusCode and SpecificStatusCode both stay at 0.
            if (FetchCodeType(statusCode))
            {
                switch (GeneralStatusCode)
                {
                    case GeneralStatusCodes.Ok:
                        if (_okStatusCodes.ContainsKey(responseStatusMessage.Code))
                        {
                            SpecificStatusCode = responseStatusMessage.Code;
                        }
                        else
                        {
                            // An unknown body code is logged, not thrown, so SpecificStatusCode
                            // stays 0.
                            LogUnhandledType("OkStatusCodes", responseStatusMessage.Code, responseStatusMessage.Message);
                        }
                        break;
                    case GeneralStatusCodes.KnownError:
                        if (_errorStatusCodes.ContainsKey(responseStatusMessage.Code))
                        {
                            SpecificStatusCode = responseStatusMessage.Code;
                        }
                        else
                        {
                            LogUnhandledType("KnownErrorStatusCodes", responseStatusMessage.Code, responseStatusMessage.Message);
                        }
                        break;
                    default:
                        LogUnhandledType("Unknown case, client error. GeneralStatusCode: ", statusCode,
                            responseStatusMessage.Message);
                        break;
                }
            }
            else
            {
                LogUnhandledType("Unhandled GeneralStatusCode", statusCode, responseStatusMessage.Message);
            }
        }

        private bool FetchCodeType(int statusCode)
        {
            // Only 200 and 400 pass this check.
            if (System.Enum.IsDefined(typeof(GeneralStatusCodes), statusCode))
            {
                GeneralStatusCode = (GeneralStatusCodes) statusCode;
                return true;                
            }

            return false;
        }
        
        protected void LogUnhandledType(string type, int statusCode, string message = "")
        {
            ErrorManager.OnError(ErrorManager.ErrorType.httpError, "Unhandled enum of type: " + type + ". Code: " +
                statusCode + ": " + message);
        }

        private void InitStatusCodeDictionaries()
        {
            var generatedOkCodes = GenerateOkStatusCodes();
            FillStatusCodesDictionary(ref _okStatusCodes, generatedOkCodes);
            
            var generatedErrorCodes = GenerateErrorStatusCodes();
            FillStatusCodesDictionary(ref _errorStatusCodes, generatedErrorCodes);
        }

        private void FillStatusCodesDictionary(ref Dictionary<int, string> dictionary,
            List<KeyValuePair<int, string>> keyValuePairs)
        {
            // Replaces the field through ref with a new dictionary. Add throws if two pairs share
            // a key.
            dictionary = new Dictionary<int, string>();
            foreach (var keyValuePair in keyValuePairs)
            {
                dictionary.Add(keyValuePair.Key, keyValuePair.Value);
            }
        }
        
        public abstract System.Enum GetSpecificStatusCodeAsEnum();

        protected abstract List<KeyValuePair<int, string>> GenerateOkStatusCodes();
        protected abstract List<KeyValuePair<int, string>> GenerateErrorStatusCodes();

        public GeneralStatusCodes GeneralStatusCode { get; private set; }

        /// <summary>
        /// Get-only, so it can be assigned only in the constructor. It stays 0 when the body code
        /// is not in the table for its category.
        /// </summary>
        protected int SpecificStatusCode { get; }

        public enum GeneralStatusCodes
        {
            Ok = 200,
            KnownError = 400
        }
    }
}
