/*
 * Tracks the elements loaded into the shuttle and moves it. AddElement counts an element as
 * loaded, and each ElementArrivedToShuttlePositionEvent counts one as in place.
 * ShuttleAllElementsPositionedEvent is raised once both counts reach the target set by
 * ResetShuttleElements, which defaults to 10. LerpInto moves the shuttle along local y and back,
 * then raises ShuttleCycleCompletedEvent. The arrival listener is subscribed in Start and removed
 * in OnDestroy.
 */
using Core.EventManager;
using UnityEngine;
using Utils;
using Utils.Lerping;

namespace Contents.AppletControllers.DistributionDivision
{
    [RequireComponent(typeof(TimeBasedLerping))]
    public class DDShuttleController : MonoBehaviour
    {
        private const int MAX_ELEMENTS = 10;

        [SerializeField] private Transform _shuttleTransform;
        [SerializeField] private TimeBasedLerping _timeBasedLerping;
        [SerializeField] private DDGridElementParameters _gridElementParameters;
        
        private int _elementsInPosition;
        private int _elementsToGetFilled;

        public int MaxElements => MAX_ELEMENTS;
        public int ElementsInShuttle { get; private set; }
        
        public Vector3 NextElementPosition
        {
            get
            {
                Vector3 initialPosition = _gridElementParameters.GridElementInShuttleInitialAnchor;
                // Uses ElementsInShuttle - 1, so it is meant to be read after AddElement: the
                // first element goes at the anchor and the third at the anchor plus 2 bounds.
                initialPosition.x += _gridElementParameters.GridElementBounds * (ElementsInShuttle - 1);
                return initialPosition;
            }
        }

        public bool AllElementsInShuttle => ElementsInShuttle >= _elementsToGetFilled;
        /// <summary>
        /// Needs both the loaded count and the in-position count to reach the target.
        /// </summary>
        private bool AllElementsInShuttleFinished => AllElementsInShuttle && _elementsInPosition >= _elementsToGetFilled;

        public void ResetShuttleElements(int elementsToTrigger = MAX_ELEMENTS)
        {
            _elementsToGetFilled = elementsToTrigger;
            ElementsInShuttle = _elementsInPosition = 0;
        }

        public void AddElement()
        {
            ElementsInShuttle++;
        }

        public void LerpInto(float target, float upTime, float downTime = -1)
        {
            // Any non-positive downTime, including the default of -1, makes the return trip take
            // as long as the way up.
            if (downTime <= 0) 
            {
                downTime = upTime;
            }
            
            _timeBasedLerping.LerpBackAndForthYLocal(target, upTime, downTime, 
                OnShuttleCycleCompleted);
        }

        private void OnShuttleCycleCompleted()
        {
            EventManager.TriggerEvent(new ShuttleCycleCompletedEvent());
        }

        private void OnElementArrivedToShuttlePosition(ElementArrivedToShuttlePositionEvent _)
        {
            _elementsInPosition++;
            HandleElementsInShuttle();
        }

        private void HandleElementsInShuttle()
        {
            // The check runs on every arrival, so each arrival at or past the target raises the
            // event again.
            if (!AllElementsInShuttleFinished)
            {
                return;
            }

            EventManager.TriggerEvent(new ShuttleAllElementsPositionedEvent());
        }

        private void Start()
        {
            EventManager.AddListener<ElementArrivedToShuttlePositionEvent>(OnElementArrivedToShuttlePosition);
            _timeBasedLerping.Initialize(_shuttleTransform);
        }

        private void OnDestroy()
        {
            EventManager.RemoveListener<ElementArrivedToShuttlePositionEvent>(OnElementArrivedToShuttlePosition);
        }
    }
}
