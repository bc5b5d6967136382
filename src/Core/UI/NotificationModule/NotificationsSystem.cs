namespace Core.UI.NotificationModule {
    using System.Collections.Generic;
    using NotificationTypes;
    using TranslationModule.Components;
    using UnityEngine;

    /// <summary>
    /// Handles the basic notification logic
    /// </summary>
    [RequireComponent(typeof(NotificationComponentFactory))]
    public class NotificationsSystem : MonoBehaviour {
        /// <summary>
        /// Notification opening mode
        /// </summary>
        public enum NotificationShowMethod {
            overwrite,
            queue
        }

        /// <summary>
        /// Height between notifications
        /// </summary>
        private const float MARGIN_HEIGHT_BETWEEN_NOTIFICATIONS = 0.1f;
        
        /// <summary>
        /// Sorting layer name
        /// </summary>
        private const string SORTING_LAYER_NAME = "Max";
        
        /// <summary>
        /// Sorting order
        /// </summary>
        private const int SORTING_ORDER = 300;

        /// <summary>
        /// Current notification queue
        /// </summary>
        private List<NotificationComponent> _notificationQueue = new List<NotificationComponent>();

        /// <summary>
        /// Target canvas
        /// </summary>
        [SerializeField] private Canvas _targetCanvas;

        /// <summary>
        /// Initial position
        /// </summary>
        [SerializeField] private Transform _initialNotificationPosition;

        /// <summary>
        /// Lerp multiplier
        /// </summary>
        [SerializeField] [Range(1, 5)] private float _notificationsLerpMultiplier;

        /// <summary>
        /// Notification component factory reference
        /// </summary>
        private NotificationComponentFactory _notificationBuilderFactory;

        /// <summary>
        /// Current instance
        /// </summary>
        private static NotificationsSystem _instance;

        /// <summary>
        /// Get / Set the current instance reference
        /// </summary>
        public static NotificationsSystem Instance {
            get => _instance;
            set => _instance = value;
        }
        
        /// <summary>
        /// Target canvas
        /// </summary>
        public Canvas TargetCanvas {
            get => _targetCanvas;
            set => _targetCanvas = value;
        }

        /// <summary>
        /// Adds a notification to the queue
        /// </summary>
        /// <param name="notification">Notification to add</param>
        public NotificationComponent ShowNotification(Notification notification, NotificationShowMethod method = NotificationShowMethod.overwrite) {

            // The instance is built before any older ones are closed, so the factory's exception
            // for an unknown type leaves the current notifications untouched.
            var lNotificationInstance = _notificationBuilderFactory.Construct(notification, _targetCanvas.transform);
            var lPosition = _initialNotificationPosition.position;
            
            if(method == NotificationShowMethod.queue) {
                // In queue mode the new notification starts just below the last one in the list,
                // including one that is already closing.
                if(_notificationQueue.Count > 0) {
                    var lLastNotification = _notificationQueue[_notificationQueue.Count - 1];
                    lPosition = lLastNotification.transform.position;
                    lPosition.y -= GetNotificationWorldSpaceHeight(lLastNotification) + MARGIN_HEIGHT_BETWEEN_NOTIFICATIONS;
                }
            } else {
                for(var i = 0; i < _notificationQueue.Count; i++) {
                    // DestroyNotification only starts the exit; the old entries leave the queue
                    // after their delay through the OnDestroy callback.
                    _notificationQueue[i].DestroyNotification();
                }
            }

            // The 0.45 world-unit raise makes it start above its slot; UpdateNotificationsLayout
            // then slides it down into place.
            lPosition.y += 0.45f;
            lNotificationInstance.transform.position = lPosition;
            // The notification removes itself from the list only when its GameObject is about to
            // be destroyed.
            lNotificationInstance.OnDestroy += (destroyedNotification) => {
                _notificationQueue.Remove(destroyedNotification);
            };

            _notificationQueue.Add(lNotificationInstance);
            return lNotificationInstance;
        }

        /// <summary>
        /// Destroys all notifications
        /// </summary>
        public void DestroyAllNotifications() {
            for(var i = 0; i < _notificationQueue.Count; i++) {
                _notificationQueue[i].DestroyNotification();
            }
        }

        /// <summary>
        /// Awake routine
        /// </summary>
        private void Awake() {
            // The first instance becomes the singleton and survives scene loads; any later copy
            // destroys itself, along with its canvas setup.
            if(_instance == null) {
                _instance = this;
                UpdateCamera();
                _notificationBuilderFactory = GetComponent<NotificationComponentFactory>();
                DontDestroyOnLoad(gameObject);
            } else {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Late update routine
        /// </summary>
        private void LateUpdate() {
            UpdateNotificationsLayout();
        }

        /// <summary>
        /// Updates the current notification layout
        /// </summary>
        private void UpdateNotificationsLayout() {
            var lPositionY = _initialNotificationPosition.position.y;

            for(var i = 0; i < _notificationQueue.Count; i++) {
                var lCurrentNotification = _notificationQueue[i];
                var lTargetPosition = lCurrentNotification.transform.position;

                if(lCurrentNotification.IsDestroying) {
                    // A closing notification moves up to one own height above the start position,
                    // while the others close the gap below it.
                    lTargetPosition.y = _initialNotificationPosition.position.y + GetNotificationWorldSpaceHeight(lCurrentNotification);
                } else {
                    lTargetPosition.y = lPositionY;
                }

                // MoveTowards moves at most _notificationsLerpMultiplier world units per second,
                // so with a value of 2 the full 0.45 offset takes about 0.23 s.
                lCurrentNotification.transform.position = Vector3.MoveTowards(lCurrentNotification.transform.position, lTargetPosition, _notificationsLerpMultiplier * Time.deltaTime);

                // Only notifications that are not closing take up a slot; the next one goes below
                // the current position, not below the target, so the stack follows as it moves.
                if(!lCurrentNotification.IsDestroying) {
                    lPositionY = lCurrentNotification.transform.position.y - (GetNotificationWorldSpaceHeight(lCurrentNotification) + MARGIN_HEIGHT_BETWEEN_NOTIFICATIONS);
                }
            }
        }

        /// <summary>
        /// Gets the target notification height in function of the canvas scale
        /// </summary>
        /// <param name="component">Notification component</param>
        /// <returns>World space height</returns>
        private float GetNotificationWorldSpaceHeight(NotificationComponent component) {
            // The rect's top and bottom are converted through the canvas transform, so the height
            // follows the canvas scale. For example, a 100-unit rect on a canvas scaled 0.01 gives
            // 1 world unit.
            var lPositionA = _targetCanvas.transform.TransformPoint(new Vector3(0.0f, component.RectTransformComponent.rect.yMax, 0.0f));
            var lPositionB = _targetCanvas.transform.TransformPoint(new Vector3(0.0f, component.RectTransformComponent.rect.yMin, 0.0f));
            return lPositionA.y - lPositionB.y;
        }

        /// <summary>
        /// Level loaded routine
        /// </summary>
        /// <param name="level">Level identification</param>
        private void OnLevelWasLoaded(int level) {
            UpdateCamera();
        }

        /// <summary>
        /// Updates the canvas camera
        /// </summary>
        private void UpdateCamera() {
            // The sorting layer and order keep the notifications drawn above the other canvases.
            _targetCanvas.worldCamera = Camera.main;
            _targetCanvas.sortingLayerName = SORTING_LAYER_NAME;
            _targetCanvas.sortingOrder = SORTING_ORDER;
        }
    }
}
