/*
 * Plays the opening animation that fills the division grid with one element per unit of the
 * dividend. Compose takes elements from the pool, opens the blinds, spins the wheels and starts a
 * coroutine that enables elements one by one. Events then drive a cycle: each element that
 * finishes the conveyor lerps into the shuttle, and a full shuttle pauses the conveyor. A
 * positioned shuttle drops its group into the grid and sizes the next load, and a completed
 * shuttle cycle resumes enabling. Once the grid holds the whole dividend, the wheels stop, the
 * operation blind closes and OnActivityComposed is raised. Reset must run before Compose, because
 * it creates the animating list and removes the listeners an earlier Compose added.
 */
namespace Contents.AppletControllers.DistributionDivision {
using System.Collections;
using System.Collections.Generic;
using Contents.Animations;
using Core.EventManager;
using UnityEngine;

public class A70Composer : MonoBehaviour {
    private const float CONVEYOR_TO_SHUTTLE_TIMER_IN_SECONDS = 0.2f;
    private const float GRID_FILLING_TIMER_IN_SECONDS = 0.3f;

    [SerializeField] private DDGridController _gridController;
    [SerializeField] private DDGridElementPool _gridElementPool;
    [SerializeField] private DDShuttleController _shuttleController;
    [SerializeField] private WheelDirector[] _wheelDirectors;
    [SerializeField] private Animator _gridBlindAnimator;
    [SerializeField] private Animator _operationBlindAnimator;

    private readonly int _openAnimatorBool = Animator.StringToHash("Open");
    private List<DDGridElement> _activeElements;
    private List<DDGridElement> _animatingGridElements;
    private readonly WaitForSeconds _elementInstantiationRateInSeconds = new WaitForSeconds(0.05f);
    private Coroutine _elementInstantiationCoroutine;
    private int _enabledElements;
    private DDOperation _activityOperation;
    private int _totalInitializedElements;

    /// <summary>
    /// Each filled row shortens the drop by 0.02 s. With 5 rows filled, 0.3 - 0.1 = 0.2 s; at 15 or
    /// more rows the time reaches zero or below.
    /// </summary>
    private float GridFillingTimeByRows => GRID_FILLING_TIMER_IN_SECONDS - _gridController.FilledRows * 0.02f;
    /// <summary>
    /// Scales the lerp time by how full the shuttle is: 3 of 10 elements gives 0.2 * 0.3 = 0.06 s.
    /// The float casts avoid integer division, which would give 0 until the shuttle is full.
    /// </summary>
    private float ShuttleFillingTimeByElements => CONVEYOR_TO_SHUTTLE_TIMER_IN_SECONDS * ((float)_shuttleController.ElementsInShuttle / (float)_shuttleController.MaxElements);

    public void Initialize()
    {
        // Counts the elements whose Initialize has run. Reset does not clear it, so later
        // statements initialize only pool entries beyond this count.
        _totalInitializedElements = 0;
    }

    public void Compose(DDOperation currentDivision) {
        _activityOperation = currentDivision;
        // ChangeStateAndLerpToShuttle indexes this list by the id carried in the conveyor event,
        // and each element's Initialize is given its index i.
        _activeElements = _gridElementPool.UpdateElementsPool(_activityOperation.Dividend);

        OpenBlinds();
        // Elements are initialized before EnableElementsAnimation starts the coroutine that
        // enables them.
        HandleElementInitialization();
        EnableElementsAnimation();
        AddActivityCompositionEvents();
        ApplyStateWheels(true);
    }

    public void CloseGridBlind() {
        _gridBlindAnimator.SetBool(_openAnimatorBool, false);
    }

    public void Reset() {
        _gridElementPool.DeactivateAll();
        _enabledElements = 0;
        // Prepares the first shuttle load with 10 elements. HandleNextShuttleCycle sizes every
        // later load.
        _shuttleController.ResetShuttleElements(10);
        _animatingGridElements = new List<DDGridElement>();
        RemoveActivityCompositionListeners();
    }

    private void ApplyStateWheels(bool start) {
        if (start) {
            foreach (var wheel in _wheelDirectors) {
                wheel.RotateWheel();
            }

            return;
        }

        foreach (var wheel in _wheelDirectors) {
            wheel.ForceStop();
        }
    }

    private void OpenBlinds() {
        _gridBlindAnimator.SetBool(_openAnimatorBool, true);
        _operationBlindAnimator.SetBool(_openAnimatorBool, true);
    }

    private void EnableElementsAnimation() {
        ResumeAnimatingElements();
        _elementInstantiationCoroutine = StartCoroutine(InstantiateElementsCoroutine());
    }

    private void HandleNextShuttleCycle() {
        // Sizes the next shuttle load. With dividend 23, 20 on the grid and MaxElements 10, 20 +
        // 10 = 30 exceeds 23, so the load is 23 - 20 = 3. When the total does not exceed the
        // dividend, a full load of MaxElements is used.
        int remainingElements = _activityOperation.Dividend - _gridController.TotalElementsOnGrid;
        int nextTotalElements = _gridController.TotalElementsOnGrid + _shuttleController.MaxElements;
        nextTotalElements = nextTotalElements > _activityOperation.Dividend
            ? remainingElements
            : _shuttleController.MaxElements;

        _shuttleController.ResetShuttleElements(nextTotalElements);
    }

    private void PauseAnimations() {
        StopAnimatingElements();
        // Skips the stop when no enable pass has been started yet.
        if (_elementInstantiationCoroutine == null)
            return;
        StopCoroutine(_elementInstantiationCoroutine);
    }

    private void StopAnimatingElements() {
        foreach (var element in _animatingGridElements) {
            element.IsMovementAnimatorEnabled = false;
        }
    }

    private void ResumeAnimatingElements() {
        foreach (var element in _animatingGridElements) {
            element.IsMovementAnimatorEnabled = true;
        }
    }

    private void ChangeStateAndLerpToShuttle(int elementId) {
        // Removing the element from the animating list keeps Pause and Resume from toggling the
        // movement animator of an element that is now lerping.
        _animatingGridElements.RemoveAll(x => x.Id == elementId);

        _activeElements[elementId].ChangeState(DDGridElement.StateType.Lerp);
        _activeElements[elementId].LerpIntoShuttle(_shuttleController.NextElementPosition, ShuttleFillingTimeByElements);
    }

    private void LerpGroupIntoGrid() {
        _shuttleController.LerpInto(_gridController.ElementRowGoalBounds.y, GridFillingTimeByRows);
        // Grid elements occupy indices 0 to TotalElementsOnGrid - 1, so the shuttle holds the next
        // ElementsInShuttle entries. With 10 on the grid and 4 in the shuttle, indices 10 to 13
        // move into the grid.
        int shuttleElements = _gridController.TotalElementsOnGrid + _shuttleController.ElementsInShuttle;

        for (int i = _gridController.TotalElementsOnGrid; i < shuttleElements; i++) {
            _activeElements[i].LerpIntoGrid(_gridController.ElementRowGoalNoBounds.y, GridFillingTimeByRows);
            _gridController.AddSelectableElement(_activeElements[i]);
        }
    }

    private void EnableAndAnimateElement(int index) {
        _gridElementPool.EnableElement(index);
        _activeElements[index].ChangeState(DDGridElement.StateType.Animation);
    }

    private void HandleLerpedElements() {
        // Returns until the grid holds the full dividend, so only the last shuttle cycle finishes
        // composition.
        if (_gridController.TotalElementsOnGrid < _activityOperation.Dividend)
            return;

        ApplyStateWheels(false);
        _operationBlindAnimator.SetBool(_openAnimatorBool, false);
        EventManager.TriggerEvent(new OnActivityComposed());
    }

    private void HandleElementInitialization() {
        if (_totalInitializedElements > _activityOperation.Dividend)
            return;

        // With 12 already initialized and dividend 20, only indices 12 to 19 run Initialize, and
        // the count then becomes 20.
        for (int i = _totalInitializedElements; i < _activityOperation.Dividend; i++) {
            _activeElements[i].Initialize(_gridController, i, A70Controller.DEFAULT_ELEMENT_CANVAS_PARAMETERS);
        }

        _totalInitializedElements = _activityOperation.Dividend;
    }

    private IEnumerator InstantiateElementsCoroutine() {
        // Starts from the count of already enabled elements, so a pass restarted after a pause
        // continues where the last one stopped instead of re-enabling elements.
        int elementsBeforeAnim = _enabledElements;
        
        for (int i = elementsBeforeAnim; i < _activeElements.Count; i++) {
            EnableAndAnimateElement(i);
            
            _animatingGridElements.Add(_activeElements[i]);
            _enabledElements++;
            // Spaces elements 0.05 s apart. PauseAnimations can stop the loop between two
            // elements.
            yield return _elementInstantiationRateInSeconds;
        }
    }

    private void OnElementCompletedConveyor(ElementCompletedConveyor elementCompletedConveyor) {
        _shuttleController.AddElement();
        ChangeStateAndLerpToShuttle(elementCompletedConveyor.ElementId);

        // Once the shuttle is full, conveyor elements freeze and no new ones are enabled until the
        // shuttle cycle completes.
        if (!_shuttleController.AllElementsInShuttle)
            return;

        PauseAnimations();
    }

    private void OnShuttleAllElementsPositioned(ShuttleAllElementsPositionedEvent allShuttleElementsPositioned) {
        LerpGroupIntoGrid();
        HandleNextShuttleCycle();
    }

    private void OnShuttleCycleCompleted(ShuttleCycleCompletedEvent shuttleCycleCompletedEvent) {
        // EnableElementsAnimation still runs after composition finishes, but with every element
        // enabled, the new coroutine ends at once.
        HandleLerpedElements();
        EnableElementsAnimation();
    }

    private void AddActivityCompositionEvents() {
        EventManager.AddListener<ShuttleCycleCompletedEvent>(OnShuttleCycleCompleted);
        EventManager.AddListener<ElementCompletedConveyor>(OnElementCompletedConveyor);
        EventManager.AddListener<ShuttleAllElementsPositionedEvent>(OnShuttleAllElementsPositioned);
    }

    private void RemoveActivityCompositionListeners() {
        EventManager.RemoveListener<ShuttleCycleCompletedEvent>(OnShuttleCycleCompleted);
        EventManager.RemoveListener<ElementCompletedConveyor>(OnElementCompletedConveyor);
        EventManager.RemoveListener<ShuttleAllElementsPositionedEvent>(OnShuttleAllElementsPositioned);
    }
}
}
