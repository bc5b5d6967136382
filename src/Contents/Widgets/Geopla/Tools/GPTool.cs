/*
 * Serves as the base for the geoplane tools, providing lock state, a pulsing highlight, a delayed
 * automatic highlight and a drag-hand tutorial. The highlight scales the tool's RectTransform
 * around its centre in repeating bursts, and AutoHighlightSeconds schedules one after a delay.
 * TutorialMode starts the hand animation and raises OnToolTutorialStarted; a press on the tool's
 * ProDraggable ends the tutorial. Subclasses call UseTool when the tool is actually used, which
 * clears highlight, schedule and tutorial through ResetState and raises the use events.
 */
using System.Collections;
using Contents.Tools;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.Widgets.Geopla.Tools
{
    public abstract class GPTool : MonoBehaviour
    {
        public delegate void GPToolDelagate(GPTool tool);
        public delegate void VoidDelegate();

        [SerializeField] SmartDraggAnimationController _smartDraggHand = null;
        [SerializeField] GameObject _targetTutorialEndPosition = null;

        /// <summary>
        /// Also used as the pause between highlight bursts.
        /// </summary>
        float DEFAULT_AUTO_HIGHLIGHT_DELAY = 5f;
        Vector2 _initialPivotPoint = Vector2.zero;

        float _autoHightlightSeconds = 0f;

        RectTransform _rectTransform = null;

        Coroutine _highlightCoroutine = null;
        Coroutine _delayedHighlightCoroutine = null;

        ProDraggable _proDraggable = null;

        bool _isPlayingTutorialMode = false;

        public bool IsPlayingTutorialMode => _isPlayingTutorialMode;

        public event VoidDelegate OnUse;
        public static event GPToolDelagate OnAnyToolIsUsed;
        public event GPToolDelagate OnUseExplicit;
        public event GPToolDelagate OnToolTutorialStarted;
        public event GPToolDelagate OnToolTutorialEnd;

        protected Image _image = null;

        protected Image ToolImage => _image;

        bool _isLocked = false;
        public bool IsLocked { get => _isLocked; protected set => _isLocked = value; }

        public ProDraggable Draggable => _proDraggable;

        /// <summary>
        /// Setting a value always cancels a pending delayed highlight. Only a positive value
        /// schedules a new one, so 0 just cancels.
        /// </summary>
        public float AutoHighlightSeconds
        {
            get
            {
                return _autoHightlightSeconds;
            }
            set
            {
                if (_delayedHighlightCoroutine != null)
                    StopCoroutine(_delayedHighlightCoroutine);

                _delayedHighlightCoroutine = null;
                _autoHightlightSeconds = value;

                if (value > 0)
                    _delayedHighlightCoroutine = StartCoroutine(DelayedHighlightCoroutine());
            }
        }

        public virtual GameObject TargetTutorialEndPosition { get => _targetTutorialEndPosition; set => _targetTutorialEndPosition = value; }

        public virtual void ResetToolState() { }
        /// <summary>
        /// Deactivating the GameObject hides the tool and also stops any coroutine running on it.
        /// </summary>
        public virtual void Lock()
        {
            gameObject.SetActive(false);

            _isLocked = true;
        }
        public virtual void Unlock()
        {
            gameObject.SetActive(true);

            _isLocked = false;
        }

        /// <summary>
        /// Restarting a running highlight first restores the scale and the pivot saved when it
        /// began, so the new run records the real pivot rather than the centred one.
        /// </summary>
        public virtual void Hightlight()
        {
            if (_highlightCoroutine != null)
            {
                StopCoroutine(_highlightCoroutine);

                _rectTransform.localScale = Vector3.one;
                UtilFunctions.SetPivot(_rectTransform, _initialPivotPoint);
            }

            if (_delayedHighlightCoroutine != null)
                StopCoroutine(_delayedHighlightCoroutine);

            _highlightCoroutine = StartCoroutine(HighlightCoroutine());
        }

        public virtual void AutoDelayedHighlight()
        {
            AutoHighlightSeconds = DEFAULT_AUTO_HIGHLIGHT_DELAY;
        }

        /// <summary>
        /// Does nothing while a tutorial is playing. The animation and the tutorial flag start only
        /// when both the drag hand and a default end position are assigned; a given target replaces
        /// the default end position.
        /// </summary>
        public virtual void TutorialMode(GameObject targetGameObject = null)
        {
            if (IsPlayingTutorialMode)
                return;

            ResetState();

            if (_smartDraggHand != null && _targetTutorialEndPosition != null)
            {
                _smartDraggHand.StartAnimation(gameObject, targetGameObject == null ? _targetTutorialEndPosition : targetGameObject, true);

                StartTutorialMode();
            }
        }

        protected void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            _image = GetComponent<Image>();
            _proDraggable = GetComponent<ProDraggable>();

            if (_proDraggable != null)
            {
                // Any press on the tool during a tutorial ends the tutorial.
                _proDraggable.OnPointerDownEvent += (GameObject e) =>
                {
                    if (_isPlayingTutorialMode)
                    {
                        EndTutorialMode();
                    }
                };
            }
        }

        IEnumerator HighlightCoroutine()
        {
            // The pivot is saved in two places: the field, which Hightlight and ResetState use to
            // undo a stopped run, and a local for this run's own restore.
            Vector2 initialImagePìvot = _initialPivotPoint = _rectTransform.pivot;

            // Centring the pivot makes the scale grow from the middle instead of from a corner.
            UtilFunctions.SetPivot(_rectTransform, new Vector2(0.5f, 0.5f));

            Vector3 targetScale = new Vector3(1.5f, 1.5f, 1f);

            // Each burst is three pulses, each scaling to 1.5 and back in about 0.35 s per
            // direction, followed by a pause of DEFAULT_AUTO_HIGHLIGHT_DELAY seconds. This repeats
            // until the coroutine is stopped.
            while (true)
            {
                for (int i = 0; i < 3; i++)
                {
                    float currentDuration = 0;

                    while (_rectTransform.localScale.x < targetScale.x)
                    {
                        // Lerp clamps its factor to 1, so the scale reaches the target and the
                        // loop ends after about 0.35 s.
                        _rectTransform.localScale = Vector3.Lerp(Vector3.one, targetScale, currentDuration / 0.35f);

                        currentDuration += Time.deltaTime;

                        yield return null;
                    }

                    _rectTransform.localScale = targetScale;

                    currentDuration = 0;

                    while (_rectTransform.localScale.x > 1f)
                    {
                        _rectTransform.localScale = Vector3.Lerp(targetScale, Vector3.one, currentDuration / 0.35f);

                        currentDuration += Time.deltaTime;

                        yield return null;
                    }

                    _rectTransform.localScale = Vector3.one;
                }

                UtilFunctions.SetPivot(_rectTransform, initialImagePìvot);

                yield return new WaitForSeconds(DEFAULT_AUTO_HIGHLIGHT_DELAY);
            }
        }

        IEnumerator DelayedHighlightCoroutine()
        {
            yield return new WaitForSeconds(_autoHightlightSeconds);

            Hightlight();

            _delayedHighlightCoroutine = null;
        }

        /// <summary>
        /// ResetState runs before the events, so listeners see the tool with no highlight or
        /// tutorial. Three events fire: OnUse without arguments, OnUseExplicit with this tool, and
        /// the static OnAnyToolIsUsed shared by every tool.
        /// </summary>
        protected void UseTool()
        {
            ResetState();

            OnUse?.Invoke();
            OnUseExplicit?.Invoke(this);
            OnAnyToolIsUsed?.Invoke(this);
        }

        protected void StartTutorialMode()
        {
            _isPlayingTutorialMode = true;
            OnToolTutorialStarted?.Invoke(this);
        }

        protected void EndTutorialMode()
        {
            // ResetState also clears the tutorial flag before listeners hear about the end.
            ResetState();
            OnToolTutorialEnd?.Invoke(this);
        }

        /// <summary>
        /// This private method is separate from the virtual ResetToolState. Assigning 0 to
        /// AutoHighlightSeconds cancels the delayed highlight through the setter.
        /// </summary>
        void ResetState()
        {
            _isPlayingTutorialMode = false;

            if (_highlightCoroutine != null)
            {
                StopCoroutine(_highlightCoroutine);

                _rectTransform.localScale = Vector3.one;
                UtilFunctions.SetPivot(_rectTransform, _initialPivotPoint);
            }

            AutoHighlightSeconds = 0f;

            if (_smartDraggHand != null)
                _smartDraggHand.EndLoopAnimation();
        }
    }
}
