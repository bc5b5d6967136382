/*
 * Keeps the numeric keyboard's caret parent at zero anchored position while the activity is
 * solving the operation or adding coefficients. Initialize subscribes to the keyboard's reposition
 * event, and Dispose must later remove that handler. The parent RectTransform is captured from the
 * first event and reused for every later one.
 */
namespace Contents.AppletControllers.DistributionDivision {
using UnityEngine;

public class A70CaretController {
    private bool _isCaretAssigned;
    private RectTransform _caret;

    private A70Controller ActivityController { get; }

    private bool IsOperationBeingWritten {
        get {
            return ActivityController.ActivityState == A70Controller.ActivityStates.SolvingOperation ||
                    ActivityController.ActivityState == A70Controller.ActivityStates.AddingCoefficients;
        }
    }

    public A70CaretController(A70Controller controller) {
        ActivityController = controller;
    }

    public void Initialize() {
        NumericKeyBoard.Instance.OnCaretRepositioned += OnActiveCaretRepositioned;
        _isCaretAssigned = false;
    }

    /// <summary>
    /// Only the first event's caret parent is cached. Later events, even with a different caret,
    /// move that same RectTransform.
    /// </summary>
    private void OnActiveCaretRepositioned(Transform caret) {
        if (!_isCaretAssigned) {
            _caret = caret.parent.GetComponent<RectTransform>();
            _isCaretAssigned = true;
        }

        if (!IsOperationBeingWritten)
            return;

        _caret.anchoredPosition = Vector3.zero;
    }

    public void Dispose() {
        NumericKeyBoard.Instance.OnCaretRepositioned -= OnActiveCaretRepositioned;
    }
}
}
