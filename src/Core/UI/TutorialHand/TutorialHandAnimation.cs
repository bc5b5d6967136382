namespace Core.UI.TutorialHand {
    using System.Collections;
    using static Definitions.General;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// Handles the logic of the tutorial hadn animation
    /// </summary>
    public class TutorialHandAnimation : MonoBehaviour {
        /// <summary>
        /// Animation threshold
        /// </summary>
        private const float ANIMATION_THRESHOLD = 0.001f;

        /// <summary>
        /// List of hand images
        /// </summary>
        [SerializeField] private Image[] _handImages;
        
        /// <summary>
        /// Arm image
        /// </summary>
        [SerializeField] private Image _armImage;
        
        /// <summary>
        /// Hand animator
        /// </summary>
        [SerializeField] private Animator _handAnimator;

        /// <summary>
        /// Hand animation integer trigger
        /// </summary>
        private readonly int _dragEndedAnimation = Animator.StringToHash("DragEnded");

        /// <summary>
        /// Event associated to the start of the drag animation
        /// </summary>
        public event VoidDelegate OnDragAnimationStart;
        
        /// <summary>
        /// Event associated to the end of the drag animation
        /// </summary>
        public event VoidDelegate OnDragAnimationEnd;
        
        /// <summary>
        /// Event associated to the end of the drag animation, after animation end
        /// </summary>
        public event VoidDelegate OnDragAnimationStop;
        
        /// <summary>
        /// Event associated to the click event
        /// </summary>
        public event VoidDelegate OnHandIsClicked;
        
        /// <summary>
        /// Event associated to the pointer down event
        /// </summary>
        public event VoidDelegate OnHandPressStart;
        
        /// <summary>
        /// Event associated to the pointer up event
        /// </summary>
        public event VoidDelegate OnHandPressEnds;

        /// <summary>
        /// Get/Set the drag movement start position
        /// </summary>
        public Vector3 StartPosition { get; set; }
        
        /// <summary>
        /// Get/Set the drag movement end position
        /// </summary>
        public Vector3 EndPosition { get; set; }
        
        /// <summary>
        /// Target regarding the drag GameObject it is going to move
        /// </summary>
        public GameObject DraggedObject { get; set; }
        
        /// <summary>
        /// Parent the dragged object is moved back under when the hand is stopped; null skips the
        /// restore.
        /// </summary>
        public GameObject DraggedObjectParent { get; set; }

        /// <summary>
        /// When false, StopHandAnimation leaves the dragged object under whatever parent it has at
        /// that moment.
        /// </summary>
        public bool RestoreParent { get; set; } = true;

        /// <summary>
        /// Get/Set the hand animation loop state
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// Hand images
        /// </summary>
        public Image[] HandImages => _handImages;
        
        /// <summary>
        /// Arm image
        /// </summary>
        public Image ArmImage => _armImage;

        /// <summary>
        /// Hand animator
        /// </summary>
        public Animator HandAnimator => _handAnimator;

        /// <summary>
        /// Check the loop status
        /// </summary>
        public void CheckLoop() {
            // Without Loop the hand removes itself at the end of a cycle; with Loop it stays and
            // the animation keeps running.
            if(!Loop) {
                StopHandAnimation();
            }
        }
        
        /// <summary>
        /// On target button click trigger
        /// </summary>
        public void OnHandClicked() {
            OnHandIsClicked?.Invoke();
        }
        
        /// <summary>
        /// On target button start pressing trigger
        /// </summary>
        public void OnPressStarted() {
            OnHandPressStart?.Invoke();
        }
        
        /// <summary>
        /// On target button stop pressing trigger
        /// </summary>
        public void OnPressEnds() {
            OnHandPressEnds?.Invoke();
        }

        /// <summary>
        /// Check the loop status, to restart animation with same parameters
        /// </summary>
        public void CheckDragLoop() {
            // For a looping drag the hand jumps back to StartPosition so the next pass replays the
            // same path.
            if(!Loop) {
                StopHandAnimation();
                return;
            }
            gameObject.transform.localPosition = StartPosition;
        }

        /// <summary>
        /// Stops and removes the hand animation
        /// </summary>
        public void StopHandAnimation() {
            // The parent is restored before the stop event fires, so listeners already see the
            // object back in its original hierarchy.
            if(DraggedObject != null && DraggedObjectParent != null && RestoreParent) {
                DraggedObject.transform.SetParent(DraggedObjectParent.transform);
            }
            OnDragAnimationStop?.Invoke();
            // Destroying the hand also ends any running drag coroutine on it.
            Destroy(gameObject);
        }

        /// <summary>
        /// Starts the drag movement
        /// </summary>
        public void StartDrag() {
            StartCoroutine(DragMoveCoroutine());
        }
        
        /// <summary>
        /// Drag movement coroutine
        /// </summary>
        private IEnumerator DragMoveCoroutine() {
            OnDragAnimationStart?.Invoke();
            var lTime = 0.0f;
            // The loop stops once the squared distance to EndPosition is under 0.001, which is
            // about 0.03 units.
            while ((gameObject.transform.localPosition - EndPosition).sqrMagnitude > ANIMATION_THRESHOLD) {
                // lTime is used directly as the lerp factor, so the drag takes about one second
                // whatever the distance; past 1 Lerp clamps to EndPosition and the loop ends.
                gameObject.transform.localPosition = Vector3.Lerp(StartPosition, EndPosition, lTime);
                lTime += Time.deltaTime;
                yield return null;
            }
            // Snaps to the exact end point, since the loop can stop up to the threshold short of
            // it.
            gameObject.transform.localPosition = EndPosition;
            HandAnimator.SetTrigger(_dragEndedAnimation);
            OnDragAnimationEnd?.Invoke();
        }
    }
}
