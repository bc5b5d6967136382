using System;
using System.Collections;
using OperacionsVerticals;
using UnityEngine;
using static Definitions.General;

/// <summary>
/// Holds one vertical operation (a copy of its template): creates it, fills it with the given
/// operands, fades it in, passes on its result and deletion, runs its help steps and destroys it.
/// </summary>
public class VerticalOpsManager : MonoBehaviour
{
    /// <summary>
    /// The operation type index of SumaVertical_Controller: 0 adds, 1 subtracts.
    /// </summary>
    public enum OperationType
    {
        Suma = 0,
        Resta = 1,
        Addition = Suma,
        Substraction = Resta
    }

    [Serializable]
    public class InitializeParameters
    {
        public int[] _operands;
        public OperationType _opType;
        public bool _createBlock3;
        public bool _showWhitePanel;
        public bool _showSquaredKeyboard = true;
        public bool _isDraggable = true;
        public int _customAddedSortingOrder;
    }

    public delegate void OperationDelegate(VerticalOpsManager operation);
    public delegate void ResultDelegate(bool isResultCorrect, float numericResult);

    [SerializeField] private SumaVertical_Controller _operationTemplate;
    [SerializeField] private float _fadeInTime = 0.3f;

    private SumaVertical_Controller _verticalOperation;
    private Coroutine _initializeCoroutine;

    public event OperationDelegate OnOperationInstantiated;
    public event OperationDelegate OnDeletedOperation;
    public event VoidDelegate OnOperationHasFadedIn;
    public event ResultDelegate OnResult;

    public SumaVertical_Controller VerticalOperation => _verticalOperation;
    public bool IsB10Enabled => _verticalOperation != null && _verticalOperation.IsB10Active;

    /// <summary>
    /// Replaces the current operation with a new copy of the template, filled with the given
    /// operands once it has started.
    /// </summary>
    public void NewOperation(bool isDraggable, bool isFreeGadget, InitializeParameters initParams = null)
    {
        DestroyOperation();

        SumaVertical_Controller template = _operationTemplate != null ? _operationTemplate : GetComponentInChildren<SumaVertical_Controller>(true);
        _verticalOperation = Instantiate(template, transform);
        _verticalOperation.gameObject.SetActive(true);
        if (_verticalOperation.DraggableComponent != null) _verticalOperation.DraggableComponent.enabled = isDraggable;
        _verticalOperation.OnResult += OnOperationResult;
        _verticalOperation.OnDelete += OnOperationDeleted;

        _initializeCoroutine = StartCoroutine(InitializeOperation(initParams, isFreeGadget));
    }

    public void DestroyOperation()
    {
        if (_initializeCoroutine != null) StopCoroutine(_initializeCoroutine);
        _initializeCoroutine = null;
        if (_verticalOperation == null) return;
        _verticalOperation.OnResult -= OnOperationResult;
        _verticalOperation.OnDelete -= OnOperationDeleted;
        Destroy(_verticalOperation.gameObject);
        _verticalOperation = null;
    }

    /// <summary>
    /// First help: the operands shown with base-10 blocks brought together.
    /// </summary>
    public void Help1(InitializeParameters initParams)
    {
        if (_verticalOperation == null) NewOperation(initParams._isDraggable, false, initParams);
        _verticalOperation.Help1();
    }

    public void Help2()
    {
        _verticalOperation.Help2();
    }

    /// <summary>
    /// Third help; with more than three help steps a fourth one follows.
    /// </summary>
    public void Help3(int helpSteps)
    {
        _verticalOperation.Help3(helpSteps > 3);
    }

    /// <summary>
    /// Shows or hides the base-10 blocks of the held operation (as its keyboard's B10 key does).
    /// </summary>
    public void SwitchB10()
    {
        if (_verticalOperation != null && !_verticalOperation.IsMoving)
        {
            _verticalOperation.SwitchB10();
        }
    }

    private IEnumerator InitializeOperation(InitializeParameters initParams, bool isFreeGadget)
    {
        SumaVertical_Controller operation = _verticalOperation;
        yield return new WaitUntil(() => operation.IsStarted);

        if (initParams != null && initParams._operands != null)
        {
            operation.InitializeOperation((int)initParams._opType, initParams._operands, initParams._createBlock3, initParams._showWhitePanel, isFreeGadget);
            yield return new WaitWhile(() => operation.InitializeCoroutine != null);
        }

        if (operation.Keyboard != null) operation.Keyboard.gameObject.SetActive(initParams == null || initParams._showSquaredKeyboard);
        if (initParams != null && operation.Canvas != null) operation.Canvas.sortingOrder += initParams._customAddedSortingOrder;

        OnOperationInstantiated?.Invoke(this);

        CanvasGroup canvasGroup = operation.GetComponent<CanvasGroup>();
        if (canvasGroup != null)
        {
            for (float time = 0; time < _fadeInTime; time += Time.deltaTime)
            {
                canvasGroup.alpha = time / _fadeInTime;
                yield return null;
            }
            canvasGroup.alpha = 1;
        }

        _initializeCoroutine = null;
        OnOperationHasFadedIn?.Invoke();
    }

    private void OnOperationResult(bool result, float numericResult, float checkSum)
    {
        OnResult?.Invoke(result, numericResult);
    }

    private void OnOperationDeleted(SumaVertical_Controller operation)
    {
        OnDeletedOperation?.Invoke(this);
    }
}
