/*
 * Keeps the last login choices across launches in EncryptedPlayerPrefs: whether the school code
 * option was used, the last user as JSON, and the assigned school code email. Each property reads
 * from prefs once and then serves a cached field. Each setter updates both the field and the
 * prefs.
 */
using Core.Game.Entities.UserManagement;
using UnityEngine;
using Utils;

namespace Core.Game.Data
{
    public static class AlleraLoginData
    {
        private const string SCHOOL_CODE_OPTION_KEY = "schoolCodeOption";
        private const string USER_KEY = "user";
        private const string SCHOOL_CODE_EMAIL_KEY = "school_code_email";
        
        private static bool? _schoolCodeOption;
        private static User _lastUser;
        private static string _assignedSchoolCodeEmail = null;
        
        /// <summary>
        /// Runs before the first member access, so the prefs are ready before any read or write
        /// below.
        /// </summary>
        static AlleraLoginData()
        {
            if (!EncryptedPlayerPrefs.IsInitialized())
                EncryptedPlayerPrefs.Init();
        }
        
        public static bool SchoolCodeOption
        {
            get
            {
                // Prefs are read only while the nullable is unset. A missing key yields false, and
                // that value is cached.
                if (!_schoolCodeOption.HasValue) 
                    _schoolCodeOption = EncryptedPlayerPrefs.GetBool(SCHOOL_CODE_OPTION_KEY, false);
                
                return _schoolCodeOption.Value;
            }
            set
            {
                _schoolCodeOption = value;
                EncryptedPlayerPrefs.SetBool(SCHOOL_CODE_OPTION_KEY, value);
            }
        }

        public static User LastUser
        {
            get
            {
                if (_lastUser == null)
                {
                    var inmediate = EncryptedPlayerPrefs.GetString(USER_KEY, string.Empty);
                    // An empty stored string means no saved user. Null is then returned, and prefs
                    // are read again on the next call.
                    if (inmediate != string.Empty)
                        _lastUser = JsonUtility.FromJson<User>(inmediate);
                }

                return _lastUser;
            }
            set
            {
                // Null is rejected before anything is written, so the stored user stays unchanged.
                _lastUser = value ?? throw new System.SystemException("Unable to save user because it's null or empty");
                EncryptedPlayerPrefs.SetString(USER_KEY, JsonUtility.ToJson(value));
            }
        }

        public static string AssignedSchoolCodeEmail
        {
            // A missing key caches an empty string, which is non-null, so later reads skip the
            // prefs.
            get => _assignedSchoolCodeEmail ?? (_assignedSchoolCodeEmail = EncryptedPlayerPrefs.GetString(SCHOOL_CODE_EMAIL_KEY, string.Empty));
            set
            {
                _assignedSchoolCodeEmail = value;
                EncryptedPlayerPrefs.SetString(SCHOOL_CODE_EMAIL_KEY, value);
            }
        }

        /// <summary>
        /// Deletes the three stored keys. The cached static fields keep their current values until
        /// they are set again.
        /// </summary>
        public static void Reboot()
        {
            EncryptedPlayerPrefs.DeleteKey(SCHOOL_CODE_EMAIL_KEY);
            EncryptedPlayerPrefs.DeleteKey(USER_KEY);
            EncryptedPlayerPrefs.DeleteKey(SCHOOL_CODE_OPTION_KEY);
        }
    }
}
