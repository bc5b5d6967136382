/*
 * A selectable card that shows one decomposition text. A click is accepted only while raycasts are
 * on; it turns them off, plays the click animation and raises OnClick, after which the listener
 * calls LerpToPosition, which plays Merge on arrival. The animation controller's callbacks drive
 * the rest. Near the end of Merge, OnFlyBoxMerging is raised; at the end, the box becomes
 * invisible and jumps back to where the move started. The Return animation restores alpha, and
 * raycasts come back when it ends.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.AppletControllers.A103.A104
{
    public class FlyBox : MonoBehaviour, IPointerClickHandler 
    {
        [SerializeField] private Transform _textBox;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private FlyBoxAnimationController _animationController;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private CanvasGroup _canvasGroup;
        [Tooltip("Shows the flyBox ina reduced version once it is started")] public bool _isReducedBox = false;

        public delegate void FlyBoxSelected(FlyBox selectedBox);
        public event FlyBoxSelected OnClick;
        public event FlyBoxSelected OnDestroyed;
        public event FlyBoxSelected OnFlyBoxMerging;

        public TextMeshProUGUI Text { get => _text; set => _text = value; }
        public DecompositionSystem DecompositionType { get; private set; }

        private readonly Vector3 UP_BOX_POSITION = new Vector3(0, -12.2f, 0);
        private readonly Vector3 DOWN_BOX_POSITION = new Vector3(0, -45f, 0);

        private Vector3 _originPosition;
        private const float LERP_SPEED = 0.5f;
        private const int TOP_CANVAS_LAYER = 5;
        private const int BOTTOM_CANVAS_LAYER = 4;

        /// <summary>
        /// _isReducedBox, set in the Inspector, chooses the text box's starting offset.
        /// </summary>
        void Start()
        {
            _animationController.OnMergeAnimationEnds += BoxMergeAnimationEnds;
            _animationController.OnMergeAnimationIsEnding += BoxMergeAnimationIsEnding;
            _animationController.OnReturnAnimationEnds += OnReturnAnimationEnds;
            _animationController.OnExitAnimationStart += OnExitAnimationStart;

            if (_isReducedBox) _textBox.localPosition = UP_BOX_POSITION;
            else _textBox.localPosition = DOWN_BOX_POSITION;
        }

        /// <summary>
        /// Raised whenever the object is destroyed, so listeners can detach.
        /// </summary>
        void OnDestroy()
        {
            OnDestroyed?.Invoke(this);
        }

        void OnExitAnimationStart()
        {
            _canvasGroup.blocksRaycasts = false;
        }

        void OnReturnAnimationEnds()
        {
            _canvasGroup.blocksRaycasts = true;
        }

        void BoxMergeAnimationIsEnding()
        {
            OnFlyBoxMerging?.Invoke(this);
        }

        void BoxMergeAnimationEnds()
        {
            _canvasGroup.alpha = 0;
            transform.position = _originPosition;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // blocksRaycasts doubles as a click guard, so further clicks are ignored until a
            // Return animation ends.
            if (_canvasGroup.blocksRaycasts)
            {
                _canvasGroup.blocksRaycasts = false;

                StartAnimation(FlyBoxsAnimations.OnClick);
                OnClick?.Invoke(this);
            }
        }

        public void SendToTop()
        {
            // Sorting order 5 against 4 draws the selected box above the boxes sent to the bottom.
            _canvas.sortingOrder = TOP_CANVAS_LAYER;
        }

        public void SendToBottom()
        {
            _canvas.sortingOrder = BOTTOM_CANVAS_LAYER;
        }

        public void LerpToPosition(Vector3 newPosition)
        {
            StartCoroutine(MoveCoroutine(newPosition));
        }

        public void BoxToTop()
        {
            _textBox.localPosition = UP_BOX_POSITION;
        }

        public void BoxToBottom()
        {
            _textBox.localPosition = DOWN_BOX_POSITION;
        }

        public void StartAnimation(FlyBoxsAnimations trigger)
        {
            // Return resets alpha because BoxMergeAnimationEnds leaves it at zero.
            if (trigger == FlyBoxsAnimations.Return) _canvasGroup.alpha = 1;
            _animationController.StartAnimation(trigger);
        }

        public void SetDecomposition(KeyValuePair<DecompositionSystem, string> decomposition)
        {
            Text.text = decomposition.Value;
            DecompositionType = decomposition.Key;
        }

        public virtual string GetDecomposition()
        {
            return Text.text;
        }

        /// <summary>
        /// t grows by LERP_SPEED per second, so the move takes about two seconds. Once t reaches 1,
        /// Vector3.Lerp clamps to the target, the distance drops to zero and the loop ends. The
        /// start point is kept in _originPosition for BoxMergeAnimationEnds.
        /// </summary>
        IEnumerator MoveCoroutine(Vector3 newPosition)
        {
            float initialT = 0f;
            _originPosition = transform.position;

            while (initialT < 1 || Vector3.Distance(transform.position, newPosition) > 0.5f)
            {
                transform.position = Vector3.Lerp(_originPosition, newPosition, initialT);
                initialT += Time.deltaTime * LERP_SPEED;
                yield return null;
            }

            StartAnimation(FlyBoxsAnimations.Merge);
        }
    }
}
