namespace Core.UI.NotificationModule.NotificationTypes.TranslatableNotification {
    using Core.TranslationModule;

    /// <summary>
    /// Notification entity
    /// </summary>
    public class TranslatableNotification : Notification {
        /// <summary>
        /// Notification text id
        /// </summary>
        private string _id;

        /// <summary>
        /// Translation parameters
        /// </summary>
        private string[] _parameters;

        /// <summary>
        /// Get notification text id
        /// </summary>
        public string Id => _id;

        /// <summary>
        /// Get translation parameters
        /// </summary>
        public string[] Parameters => _parameters;

        /// <summary>
        /// Constructor with custom parameters
        /// </summary>
        /// <param name="id">Notification text id</param>
        /// <param name="parameters">Translation parameters</param>
        /// <param name="priority">Notification priority</param>
        /// <param name="duration">Notification duration</param>
        public TranslatableNotification(string id, string[] parameters = null, PriorityType priority = PriorityType.low, float duration = DEFAULT_DURATION) {
            // Message keeps its default text; the on-screen text comes from the id through the
            // TextTranslator.
            _id = id;
            _parameters = parameters;
            Priority = priority;
            Duration = duration;
        }
    }
}
