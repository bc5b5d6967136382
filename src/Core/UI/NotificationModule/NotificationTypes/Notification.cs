namespace Core.UI.NotificationModule.NotificationTypes {
    /// <summary>
    /// Basic notification implementation
    /// </summary>
    public class Notification {
        /// <summary>
        /// Default notification message
        /// </summary>
        private const string DEFAULT_MESSAGE = "Default notification message";

        /// <summary>
        /// Default notification priority
        /// </summary>
        public const PriorityType DEFAULT_PRIORITY = PriorityType.low;

        /// <summary>
        /// Default notitication duration
        /// </summary>
        public const float DEFAULT_DURATION = 2.5f;

        /// <summary>
        /// Priority types of the notifications
        /// </summary>
        public enum PriorityType {
            /// <summary>
            /// Each value needs a colour in NotificationComponent.PRIORITY_COLORS.
            /// </summary>
            veryLow = 0,
            low = 1,
            medium = 2,
            high = 3,
            highest = 4,
            extreme = 5
        }

        /// <summary>
        /// Notification message
        /// </summary>
        private string _message = DEFAULT_MESSAGE;

        /// <summary>
        /// Notification priority
        /// </summary>
        private PriorityType _priority = DEFAULT_PRIORITY;

        /// <summary>
        /// Duration of the notification
        /// </summary>
        private float _duration = DEFAULT_DURATION;

        /// <summary>
        /// Notification message
        /// </summary>
        public string Message {
            get => _message;
            // The protected setters let subclasses set these values from their own constructors.
            protected set => _message = value;
        }

        /// <summary>
        /// Notification priority
        /// </summary>
        public PriorityType Priority {
            get => _priority;
            protected set => _priority = value;
        }

        /// <summary>
        /// Notification duration
        /// </summary>
        public float Duration {
            get => _duration;
            protected set => _duration = value;
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public Notification() {
        }

        /// <summary>
        /// Constructor with parameters
        /// </summary>
        /// <param name="message">Message to show</param>
        /// <param name="priority">Priority type of the notification</param>
        /// <param name="duration">Duration of the notification</param>
        public Notification(string message, PriorityType priority = PriorityType.low, float duration = DEFAULT_DURATION) {
            _message = message;
            _priority = priority;
            _duration = duration;
        }
    }
}
