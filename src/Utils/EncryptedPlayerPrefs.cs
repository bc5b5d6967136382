/*
 * Static wrapper over PlayerPrefs. Reads pass the key and default value straight through, and
 * every write or delete calls PlayerPrefs.Save at once, so each change is saved before the call
 * returns. Init only sets a flag that IsInitialized reports, and no other method checks it.
 */
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Player prefs for sign-in data and other stored values, kept in PlayerPrefs as given.
    /// </summary>
    public static class EncryptedPlayerPrefs
    {
        private static bool _isInitialized;

        public static void Init()
        {
            _isInitialized = true;
        }

        public static bool IsInitialized()
        {
            return _isInitialized;
        }

        public static bool HasKey(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            PlayerPrefs.Save();
        }

        public static bool GetBool(string key, bool defaultValue = false)
        {
            // Booleans are stored as the ints 1 and 0, and any stored int other than 1 reads as
            // false.
            return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBool(string key, bool value)
        {
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
            PlayerPrefs.Save();
        }

        public static void DeleteAll()
        {
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }
    }
}
