/*
 * Central scene name strings, so a scene that is renamed needs only one edit here. The identifier
 * names do not always match their string values.
 */
namespace Definitions
{ 
    public static class Scenes
    {
        public const string LOGIN_SCENE = "Allera_Login";
        public const string CITY_SCENE = "CityBuilder";
        public const string HOME_SCENE = "Home";
        public const string FAIR_HOME_SCENE = "FairHome";
        public const string ACTIVITY_MANAGER_SCENE = "ActivityManager";
        public const string APPLET_SELECTOR_SCENE = "UI_AppletSelector";
        public const string APP_START_SCENE = "AppStartLoadingAllera";
        public const string MANIPULATIVE_ZONE_SCENE = "ManipulativeZone";
        /// <summary>
        /// This value adds a suffix to the applet selector scene's name.
        /// </summary>
        public const string APPLET_SELECTOR_SETTINGS_SCENE = "UI_AppletSelector_SettingsMenu";
        public const string MOTOR_1 = "Motor1";
        public const string MOTOR_2 = "Motor2";
        public const string PREMIUM_PAYMENT_SCENE = "PremiumPayment";
        public const string ACTIVITY_SELECTOR_REVIEW = "ActivitySelectorReview";
        public const string INTERMIDIATE_LANDSCAPE = "Intermidiate_Landscape";
        public const string ASSET_PRE_LOADING = "AssetPreLoader";
        public const string ERROR = "ErrorScene";
        public const string UNABLE_TO_PURCHASE = "UnableToPurchase";
        
        // Books Scenes
        public const string GEOMETRIES = "F1";   
        /// <summary>
        /// Book scenes use the short codes F1 to F3 instead of descriptive names.
        /// </summary>
        public const string ESCAPE = "F2";   
        public const string FACTORY = "F3";  
    }
}
