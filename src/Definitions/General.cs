/*
 * Global constants and shared delegates: offline and vibration switches, resource paths for
 * settings, environment names, and login mode keys and values.
 */
using UnityEngine;

namespace Definitions
{
    public static class General
    {
        /// <summary>
        /// Because this is const, its value is compiled into the code that uses it, so changing it
        /// needs a rebuild of those callers.
        /// </summary>
        public const bool OFFLINE_MODE = false;

        /// <summary>
        /// Delegate types used by drag events elsewhere, for example in IDraggable.
        /// </summary>
        public delegate void GameObjectDelegate(GameObject g);
        public delegate void VoidDelegate();
        public const bool VIBRATION = false;

        public const string HOST_TXT_PATH = "Settings/HostPath";
        public const string TEXTS_TXT_PATH = "Settings/TextsPath";
        public const string DEV_TEXT = "develop";
        public const string PROD_TEXT = "production";
        public const string LOCAL_TEXT = "local";

        public enum TargetStatus { development, production, local }

        public const string LOGIN_MODE_KEY = "LoginMode";
        public const string LOGIN_MODE_HOME = "Home";
        public const string LOGIN_MODE_SCHOOL = "School";
    }
}
