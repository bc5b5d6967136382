/*
 * Holds the status shapes read from server replies. ResponseModel carries a responseStatus with an
 * integer code and an integer message. ResponseStatusMessage wraps a serializable code and string
 * message and exposes them through Code and Message.
 */
using Newtonsoft.Json;

namespace Core.Game.GameRequests
{
    public class ResponseModel
    {
        public ResponseStatusModel responseStatus;
        public ResponseModel()
        {
            
        }
    }
    
    [System.Serializable]
    public class ResponseStatusMessage
    {
        public ResponseStatusMessage(int code, string message)
        {
            // The constructor fills the public struct field that Code and Message read from.
            responseStatus = new SerializedResponseStatus() { code = code, message = message };
        }
 
        public int Code => responseStatus.code; 
        public string Message => responseStatus.message;

        public SerializedResponseStatus responseStatus;
 
        [System.Serializable]
        public struct SerializedResponseStatus
        {
            public int code;
            public string message;
        }
    }
    
    public class ResponseStatusModel
    {
        public int code;
        public int message;

        public ResponseStatusModel()
        {
            
        }
    }
}
