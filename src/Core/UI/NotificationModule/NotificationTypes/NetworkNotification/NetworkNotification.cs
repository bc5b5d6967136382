namespace Core.UI.NotificationModule.NotificationTypes.NetworkNotification {
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Unexpected error notification component
    /// </summary>
    public class NetworkNotification : Notification {
        /// <summary>
        /// Is network error TranslationModule.Components.TextTranslator
        /// </summary>
        private const string IS_NETWORK_ERROR_TEXT_ID = "S3811";

        /// <summary>
        /// Is network available TranslationModule.Components.TextTranslator
        /// </summary>
        private const string IS_NETWORK_AVAILABLE_TEXT_ID = "S3812";

        /// <summary>
        /// Error notification duration
        /// </summary>
        private const float NETWORK_ERROR_DURATION = -1.0f;

        /// <summary>
        /// Network retrieved notification duration
        /// </summary>
        private const float NETWORK_AVAILABLE_DURATION = 2.0f;

        /// <summary>
        /// Tells whether is network error or not
        /// </summary>
        public bool IsNetworkError { get; protected set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="isNetorkError">Tells whetehr is network error or not</param>
        public NetworkNotification(bool isNetorkError) {
            // For network notifications Message holds a translation id rather than text; the
            // component passes it to the translator.
            Message = isNetorkError ? IS_NETWORK_ERROR_TEXT_ID : IS_NETWORK_AVAILABLE_TEXT_ID;
            // A negative duration keeps the error notification on screen until it is closed from
            // outside, while the recovery notification closes after 2 seconds.
            Duration = isNetorkError ? NETWORK_ERROR_DURATION : NETWORK_AVAILABLE_DURATION;
            IsNetworkError = isNetorkError;
        }
    }
}
