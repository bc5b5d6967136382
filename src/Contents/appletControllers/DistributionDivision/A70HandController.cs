/*
 * Shows a tutorial hand for the grid selection step. StartSelectionTutorial waits five seconds; if
 * the activity is still selecting on the grid with nothing selected, it plays a drag across the
 * first row. As soon as something is selected, the drag stops and the hand turns to play a click
 * on the submit button until that button is clicked. Reset stops the hand's coroutines and
 * restores its rotation. Initialize must be called first, since every check reads the activity
 * controller.
 */
namespace Contents.AppletControllers.DistributionDivision {
using System.Collections;
using Core.UI.TutorialHand;
using UnityEngine;
using UnityEngine.UI;

public class A70HandController : MonoBehaviour {
    private readonly WaitForSeconds _handHelpTimer = new WaitForSeconds(5f);
    private readonly Quaternion _submitClickHandRotation = Quaternion.Euler(0, 0, 180);
    private readonly Quaternion _initialHandRotation = Quaternion.Euler(0, 0, 0);

    [SerializeField] private TutorialHandController _tutorialHandAnimation = default;
    [SerializeField] private Button _submitButtonElement;

    private TutorialHandAnimation _activeHandAnimation;
    private Coroutine _selectionTutorial;
    private Coroutine _submitClickTutorial;
    private bool _hasSubmitButtonBeenClicked;

    private A70Controller ActivityController { get; set; }
    private bool DoesGridHaveSelectedElements => ActivityController.Grid.SelectedElements > 0;

    private bool ShouldHandActivate {
        get {
            if (DoesGridHaveSelectedElements) return false;
            if (ActivityController.ActivityState != A70Controller.ActivityStates.SolvingOperation) return false;
            if (ActivityController.OperationState != A70Controller.SolvingOperationStates.SelectingGrid) return false;
            return true;
        }
    }

    public void Initialize(A70Controller controller) {
        ActivityController = controller;
    }

    public void StartSelectionTutorial() {
        // Restarting cancels a pending wait, so only one selection hint is queued.
        if (_selectionTutorial != null)
            StopCoroutine(_selectionTutorial);

        _selectionTutorial = StartCoroutine(SelectingHandCoroutine());
    }

    private IEnumerator SelectingHandCoroutine() {
        yield return _handHelpTimer;

        // The conditions are checked once, after the delay; if they do not hold, this call shows
        // no hint.
        if (!ShouldHandActivate)
            yield break;

        StartSelectionHand();

        // Polls once per frame until the grid has at least one selected element.
        while (!DoesGridHaveSelectedElements)
            yield return null;

        StopSelectionTutorial();
        StartSubmitClickTutorial();
    }

    private void StartSelectionHand() {
        var initialElementPosition = ActivityController.Grid.FirstRowInitialElementPosition;
        var finalElementPosition = ActivityController.Grid.FirstRowFinalElementPosition;
        _activeHandAnimation = _tutorialHandAnimation.DragAnimation(initialElementPosition, finalElementPosition);
    }

    private void StopSelectionTutorial() {
        _activeHandAnimation.StopHandAnimation();
        _tutorialHandAnimation.StopAllCoroutines();
    }

    private void StartSubmitClickTutorial() {
        // The flag is cleared before listening, so an earlier click cannot end the new hint at
        // once.
        _hasSubmitButtonBeenClicked = false;
        _submitButtonElement.onClick.AddListener(OnSubmitButtonClickedCallback);
        
        if (_submitClickTutorial != null)
            StopCoroutine(_submitClickTutorial);

        _submitClickTutorial = StartCoroutine(SubmitClickTutorial());
    }

    private void OnSubmitButtonClickedCallback() {
        _hasSubmitButtonBeenClicked = true;
    }

    private IEnumerator SubmitClickTutorial() {
        ClickAnimationIntoSubmitButton();

        while (!_hasSubmitButtonBeenClicked)
            yield return null;

        StopSubmitClickTutorial();
    }

    private void ClickAnimationIntoSubmitButton() {
        // Rotated 180 degrees around Z for the click pose; Reset restores zero rotation.
        _tutorialHandAnimation.transform.localRotation = _submitClickHandRotation;
        var elementWorldPosition = _submitButtonElement.transform.position;
        // ClickAnimation is given the button's position converted from world space into the hand's
        // local space.
        var elementLocalPosition = _tutorialHandAnimation.transform.InverseTransformPoint(elementWorldPosition);
        _activeHandAnimation = _tutorialHandAnimation.ClickAnimation(elementLocalPosition);
    }

    private void StopSubmitClickTutorial() {
        StopCoroutine(_submitClickTutorial);
        _activeHandAnimation.StopHandAnimation();
        _tutorialHandAnimation.StopAllCoroutines();
    }
    
    public void Reset() {
        _tutorialHandAnimation.StopAllCoroutines();
        _hasSubmitButtonBeenClicked = false;
        _tutorialHandAnimation.transform.localRotation = _initialHandRotation;
    }
}
}
