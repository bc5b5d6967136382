namespace Core.UI.NotificationModule {
    using System.Collections;
    using System.Collections.Generic;
    using Core.TranslationModule.Components;
    using NotificationTypes;
    using TMPro;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    /// <summary>
    /// Handles the notification buildings
    /// </summary>
    [RequireComponent(typeof(Animator), typeof(TextTranslator))]
    public abstract class NotificationComponent : MonoBehaviour {
        /// <summary>
        /// Notification colors in function of the notification priority
        /// </summary>
        private readonly Dictionary<Notification.PriorityType, Color> PRIORITY_COLORS = new Dictionary<Notification.PriorityType, Color>() {
            { Notification.PriorityType.veryLow, new Color32(38, 188, 87, 191) },
            { Notification.PriorityType.low, new Color32(188, 188, 38, 191) },
            { Notification.PriorityType.medium, new Color32(255, 155, 69, 191) },
            { Notification.PriorityType.high, new Color32(238, 93, 57, 191) },
            { Notification.PriorityType.highest, new Color32(230, 55, 55, 191) },
            { Notification.PriorityType.extreme, new Color32(229, 55, 55, 191) }
        };

        /// <summary>
        /// Notification attached to the current notification ui
        /// </summary>
        private Notification _notification;

        /// <summary>
        /// This rect transform
        /// </summary>
        private RectTransform _rectTransform;

        /// <summary>
        /// Animation component
        /// </summary>
        private Animator _animator;

        /// <summary>
        /// Is destroying flag
        /// </summary>
        private bool _isDestroying;

        /// <summary>
        /// Text translator component
        /// </summary>
        private TextTranslator _textTranslator;
        
        /// <summary>
        /// Audio effect to play when the notification appears
        /// </summary>
        [SerializeField] private AudioClip _showAudioEffect;

        /// <summary>
        /// Audio effect to play when the notification is destroyed
        /// </summary>
        [SerializeField] private AudioClip _destroyAudioEffect;

        /// <summary>
        /// Message field
        /// </summary>
        [SerializeField] private TextMeshProUGUI _messageField;

        /// <summary>
        /// Notification panel
        /// </summary>
        [SerializeField] private Image _panelImage;
        
        /// <summary>
        /// On destroy event
        /// </summary>
        public UnityAction<NotificationComponent> OnDestroy;
        
        /// <summary>
        /// Tells whether the notification is destroying or not
        /// </summary>
        public bool IsDestroying => _isDestroying;
        
        /// <summary>
        /// Message field
        /// </summary>
        protected TextMeshProUGUI MessageField => _messageField;

        /// <summary>
        /// Panel image
        /// </summary>
        protected Image PanelImage => _panelImage;

        /// <summary>
        /// Get the audio to play when the notification building is destroyed
        /// </summary>
        protected AudioClip DestroyAudioEffect => _destroyAudioEffect;

        /// <summary>
        /// Get the audio to play when the notification builder starts
        /// </summary>
        protected AudioClip ShowAudioEffect => _showAudioEffect;

        /// <summary>
        /// Notification component notification component
        /// </summary>
        protected Notification AttachedNotification => _notification;

        /// <summary>
        /// Animator component
        /// </summary>
        protected Animator AnimatorComponent => _animator;

        /// <summary>
        /// This notification rect transform
        /// </summary>
        public RectTransform RectTransformComponent => _rectTransform;

        /// <summary>
        /// Text translator component
        /// </summary>
        protected TextTranslator TextTranslatorComponent => _textTranslator;

        /// <summary>
        /// Gets all the components
        /// </summary>
        private void Awake() {
            _animator = GetComponent<Animator>();
            _textTranslator = GetComponent<TextTranslator>();
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Check if the current notification building is compatible with the given notification type
        /// </summary>
        /// <param name="notification">Notification to check</param>
        /// <returns>True if the given notification is compatible, otherwise false</returns>
        public abstract bool CanBuild(Notification notification);

        /// <summary>
        /// Init the notification Core.UI.NotificationModule.Components
        /// </summary>
        /// <param name="notification">Notification to build</param>
        public void Init(Notification notification) {
            // The notification must be stored before BuildNotification, which reads it.
            _notification = notification;

            BuildNotification();

            // A duration of zero or less means the notification never closes itself and must be
            // destroyed from outside, as with network errors.
            if(AttachedNotification.Duration > 0.0f) {
                StartCoroutine(DelayedNotificationDestroy());
            }
        }

        /// <summary>
        /// Shows the notification
        /// </summary>
        public virtual void ShowNotification() {
            Debug.Log("Showing notification");
            gameObject.SetActive(true);
            _animator.SetTrigger("Enter");
            SoundManager.Instance.PlaySoundEffect(_showAudioEffect);
        }

        /// <summary>
        /// Destroys the notification
        /// </summary>
        public virtual void DestroyNotification() {
            // The guard makes repeated calls harmless, so the timer, overwrite mode and
            // DestroyAllNotifications can all request destruction.
            if(_isDestroying) {
                return;
            }

            _isDestroying = true;
            Debug.Log("Destroying notification");
            // The Exit animation plays first, and the object is removed only after a fixed delay
            // so the animation can finish.
            _animator.SetTrigger("Exit");
            SoundManager.Instance.PlaySoundEffect(_destroyAudioEffect);
            StartCoroutine(DelayedDestroyGameObject());
        }

        /// <summary>
        /// Builds the notification on screen
        /// </summary>
        protected virtual void BuildNotification() {
            _messageField.text = _notification.Message;
            // The colour lookup throws if the priority has no entry in PRIORITY_COLORS.
            _panelImage.color = PRIORITY_COLORS[_notification.Priority];
        }

        /// <summary>
        /// Delayed destruction coroutine
        /// </summary>
        private IEnumerator DelayedNotificationDestroy() {
            yield return new WaitForSeconds(_notification.Duration);
            DestroyNotification();
        }
        
        /// <summary>
        /// Delayed game object destruction coroutine
        /// </summary>
        private IEnumerator DelayedDestroyGameObject() {
            // The fixed 5 second wait has to be at least as long as the Exit animation. OnDestroy
            // fires only after the wait, so a notification that is closing stays in the queue
            // until then.
            yield return new WaitForSeconds(5.0f);
            OnDestroy?.Invoke(this);
            Destroy(gameObject);
        }
    }
}
