using UnityEngine;

namespace Utils
{
    /// <summary>
    /// The id of this device, sent with a new account so the server knows where it was made.
    /// </summary>
    public static class DeviceIdHelper
    {
        public static string GetDeviceId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}
