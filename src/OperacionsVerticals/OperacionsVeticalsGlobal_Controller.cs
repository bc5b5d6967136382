/*
 * Keeps a list of vertical operation managers, creates each one from a prefab and places it beside
 * the previous one, and wires its move, delete and start events back into this controller. The
 * active operation is whichever one has a visible keyboard, and FindActiveOperation finds it.
 * Clicks on inputs, zooming, base-10 toggling, hiding and deleting all act on that operation. A
 * dragged operation can be deleted by drag until 0.4 seconds after its movement ends. The
 * controller also creates one multiplication widget and one division widget on request, and Reset
 * destroys those along with every vertical operation.
 */
using System.Collections;
using System.Collections.Generic;
using Core.ManipulativeZone;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using NaughtyAttributes;
using static Definitions.General;
using Definitions;
using Contents.Widgets.RectangularMultiplicationModel;
using Contents.AppletControllers.DistributionDivision;

namespace OperacionsVerticals
{
    public class OperacionsVeticalsGlobal_Controller : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        [SerializeField, Required] private GameObject _widgetRootGameObject;
        [SerializeField, Required] private WidgetConfiguration _widgetConfiguration;
        [SerializeField] private GameObject _verticalOpsPrefab;
        /// <summary>
        /// Each new operation's DraggableBounds gets the down-left transform as its LeftPoint and
        /// the up-right transform as its RightPoint.
        /// </summary>
        [SerializeField] private Transform _upRight_bounds;
        [SerializeField] private Transform _downLeft_bounds;
        [SerializeField] private RectangularMultiplicationModelScheme _rectangularMultiplicationPrefab;
        [SerializeField] private DDWidget _divisionsPrefab;

        // Table start and end position
        [SerializeField] private Transform _originPosition;
        [SerializeField] private Transform _multiplicationsOriginPosition;
        [SerializeField] private Transform _divisionsOriginPosition;

        public delegate void OperationClicked(int menuId);
        public delegate void DeletedOperation(SumaVertical_Controller suma);
        /// <summary>
        /// Static and raised at the end of Awake, so only handlers added before this controller
        /// wakes receive it.
        /// </summary>
        public static event VoidDelegate OnInstantiated;
        /// <summary>
        /// Raised with the removed operation's SumaVertical_Controller after it leaves the list and
        /// before its game object is destroyed.
        /// </summary>
        public static event DeletedOperation OnOperationDeleted;

        public GameObject RootGameObject => _widgetRootGameObject;
        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;
        /// <summary>
        /// Always true, so the wait loop in SquareKeyboardInput.WaitForMovementCoroutine never
        /// yields and OnInputSelected fires on the coroutine's first step.
        /// </summary>
        public bool IsMoveEnabled { get; } = true;

        //Tots els objectes que s'instancien en una columna
        private List<VerticalOpsManager> _operations;
        //Moviment de lerp que fa creixr un bloc de suma
        private IEnumerator _growCoroutine;
        //Temps de coroutine que determina durant quant de temps es pot esborrar l'operació amb el drag
        private IEnumerator _deleteTimeCoroutine;
        //Operació a esborrar per drag
        private VerticalOpsManager _temporalDeletableOperation;

        // Instancies d'operacions d'algoritmes verticals
        public Transform OriginPosition => _originPosition;
        public Transform MultiplicationsOriginPosition => _multiplicationsOriginPosition;
        public Transform DivisionsOriginPosition => _divisionsOriginPosition;
        public RectangularMultiplicationModelScheme MultiplicationInstance => _multiplicationInstance;
        public DDWidget DivisionInstance => _divisionInstance;

        private RectangularMultiplicationModelScheme _multiplicationInstance;
        private DDWidget _divisionInstance;

        /// <summary>
        /// Holds the last controller to run Awake. SquareKeyboardInput.Awake reads it to decide
        /// whether to subscribe, and SquareKeyboardInput.OnClick treats null as having no
        /// controller.
        /// </summary>
        public static OperacionsVeticalsGlobal_Controller Instance { get; private set; }
        void Awake()
        {
            // Assigned before OnInstantiated is raised, so handlers can already reach the
            // controller through Instance.
            Instance = this;
            _operations = new List<VerticalOpsManager>();
            // Needs ManipulativeZoneController.Instance to exist by this Awake.
            SubscribeToDeselectionZoneClick();
            QuavezoInputField.OnSelectStaticEvent += OnQuavezoInputFieldSelected;
            OnInstantiated?.Invoke();
        }

        void OnDestroy()
        {
            // Only the QuavezoInputField subscription is removed here. The deselection-zone
            // handler is removed only through UnsubscribeToDeselectionZoneClick.
            QuavezoInputField.OnSelectStaticEvent -= OnQuavezoInputFieldSelected;
        }

        /// <summary>
        /// When a QuavezoInputField is selected, the active operation's keyboard drops its selected
        /// field.
        /// </summary>
        void OnQuavezoInputFieldSelected()
        {
            VerticalOpsManager operation = FindActiveOperation();
            if (operation != null)
            {
                operation.VerticalOperation.Keyboard.DeselectInputField();
            }
        }

        void SubscribeToDeselectionZoneClick()
        {
            ManipulativeZoneController.Instance.DeselectZoneClicked += HiddeKeyboard_btn;
        }

        public void UnsubscribeToDeselectionZoneClick()
        {
            ManipulativeZoneController.Instance.DeselectZoneClicked -= HiddeKeyboard_btn;
        }
        /// <summary>
        /// Adds one handler per input. SquareKeyboardInput.OnClick raises the event before
        /// activating the field. The handler does nothing while any operation is moving or when the
        /// clicked keyboard is already visible. Otherwise it hides and deselects every other
        /// operation and shows the clicked one's keyboard, arrow and caret.
        /// </summary>
        public void SubscribeInputToEvent(SquareKeyboardInput input)
        {
            input.ChangeCurrentActiveKeyboard += (keyboard) =>
            {
                foreach (VerticalOpsManager op in _operations)
                {
                    if (op.VerticalOperation.IsMoving)
                    {
                        return;
                    }
                }

                if (!keyboard.gameObject.activeSelf)
                {
                    VerticalOpsManager activeOperation = null;
                    VerticalOpsManager prevOperation = null;

                    int operationsNum = _operations.Count;
                    for (int i = 0; i < operationsNum; i++)
                    {
                        VerticalOpsManager op = _operations[i];
                        if (op.VerticalOperation.Keyboard == keyboard)
                        {
                            activeOperation = op;
                            // The last sibling draws after its siblings, so the chosen operation
                            // appears on top within its parent.
                            activeOperation.transform.SetAsLastSibling();
                        }
                        else
                        {
                            op.VerticalOperation.IsOperationActive = false;
                            op.VerticalOperation.Keyboard.Arrow.gameObject.SetActive(false);
                            op.VerticalOperation.Keyboard.gameObject.SetActive(false);
                            op.VerticalOperation.Keyboard.DeselectInputField();
                        }
                    }

                    if (activeOperation != null && prevOperation != null)
                    {
                        activeOperation.VerticalOperation.Keyboard.Arrow.gameObject.SetActive(true);
                        activeOperation.VerticalOperation.Keyboard.gameObject.SetActive(true);
                        activeOperation.VerticalOperation.IsOperationActive = true;
                        activeOperation.VerticalOperation.Keyboard.ShowCaret();
                        return;
                    }
                    // Uses UnityEngine.Object's bool conversion, which is false for null or
                    // destroyed objects.
                    if (activeOperation)
                    {
                        activeOperation.VerticalOperation.Keyboard.Arrow.gameObject.SetActive(true);
                        activeOperation.VerticalOperation.Keyboard.gameObject.SetActive(true);
                        activeOperation.VerticalOperation.IsOperationActive = true;
                        activeOperation.VerticalOperation.Keyboard.ShowCaret();
                    }
                }
            };
        }

        /// <summary>
        /// El temps durant el qual es pot esborrar l'operació arrossegada
        /// </summary>
        IEnumerator WaitForDeleteCoroutine()
        {
            // The length of the drag-delete window after an operation stops moving.
            yield return new WaitForSeconds(0.4f);
            _temporalDeletableOperation = null;
            _deleteTimeCoroutine = null;
        }

        VerticalOpsManager FindActiveOperation()
        {
            // List.Find returns the first operation with an active keyboard game object, or null
            // if there is none.
            return _operations.Find((x) => x.VerticalOperation.Keyboard.gameObject.activeSelf);
        }

        /// <summary>
        /// Increase Width and Height of active op
        /// </summary>
        IEnumerator LerpCoroutine(SumaVertical_Controller target, Vector3 finalScale)
        {
            // Editing parents and scale so it removes clumsiness 
            Vector3 initialPosition = target.Keyboard.Arrow.transform.position;
            // The keyboard and arrow move out from under the operation, so scaling its
            // RectTransform does not scale them.
            target.Keyboard.transform.parent = target.gameObject.transform.parent;
            target.Keyboard.Arrow.transform.parent = target.gameObject.transform.parent;

            target.Keyboard.enabled = false;
            target.Keyboard.Arrow.transform.position = initialPosition;

            RectTransform rt = target.gameObject.GetComponent<RectTransform>();

            float startTime = Time.time;
            Vector3 originScale = rt.localScale;
            // fracJourney works out to elapsed seconds times 8, because scaleOffset cancels. The
            // animation therefore lasts 0.125 s. For example, after 0.0625 s t is 0.5, so a lerp
            // from 1.0 to 1.05 gives 1.025.
            float scaleOffset = Vector3.Distance(originScale, finalScale);
            float animSpeed = 8f;

            // Vector3.Lerp clamps t at 1, so the scale lands exactly on finalScale and the loop
            // exits. If the scale already equals the target, the loop body never runs.
            while (rt.localScale != finalScale)
            {
                float distCovered = (Time.time - startTime) * animSpeed * scaleOffset;
                float fracJourney = distCovered / scaleOffset;

                rt.localScale = Vector3.Lerp(originScale, finalScale, fracJourney);
                target.Keyboard.ActiveText.OnClick();
                yield return new WaitForEndOfFrame();
            }

            // Reinit of modified things
            target.Keyboard.transform.parent = target.OpBlock;
            target.Keyboard.Arrow.transform.parent = target.OpBlock;
            target.Keyboard.enabled = true;
            target.Keyboard.ActiveText.OnClick();
            _growCoroutine = null;
            yield return null;
        }

        /// <summary>
        /// Hides and deselects every existing operation's keyboard before the new one is created.
        /// Draggable defaults to true when initParams is null. The operation joins _operations only
        /// later, in NewSumaVertical_OnOperationInstantiated.
        /// </summary>
        public VerticalOpsManager NewOperation(Transform parent, VerticalOpsManager.InitializeParameters initParams = null)
        {
            foreach (VerticalOpsManager op in _operations)
            {
                op.VerticalOperation.IsOperationActive = false;
                op.VerticalOperation.Keyboard.Arrow.gameObject.SetActive(false);
                op.VerticalOperation.Keyboard.gameObject.SetActive(false);
                op.VerticalOperation.Keyboard.DeselectInputField();
            }

            GameObject newInstance = Instantiate(_verticalOpsPrefab, parent);
            // The suffix is the count before this operation is registered, so after deletions two
            // operations can share a name.
            newInstance.name = "VerticalOpManager_" + _operations.Count;

            // Forces a canvas layout pass before the new manager initialises.
            Canvas.ForceUpdateCanvases();
            var newVerticalOperation = newInstance.GetComponent<VerticalOpsManager>();

            newVerticalOperation.NewOperation(initParams?._isDraggable ?? true, true, initParams);
            newVerticalOperation.OnOperationInstantiated += NewSumaVertical_OnOperationInstantiated;

            return newVerticalOperation;
        }

        /// <summary>
        /// Reproduce la logica generica de totes les operacions verticals una vegada s'han instanciat
        /// </summary>
        /// <param name="newSumaVertical"></param>
        private void NewSumaVertical_OnOperationInstantiated(VerticalOpsManager newSumaVertical)
        {
            // Starting a move makes this operation the drag-delete candidate.
            newSumaVertical.VerticalOperation.OnStartMoving += () =>
            {
                _temporalDeletableOperation = newSumaVertical;
            };

            newSumaVertical.VerticalOperation.OnEndMoving += () =>
            {
                // Only one window runs at a time. A move that ends while a window is open does not
                // restart it.
                if (_deleteTimeCoroutine == null && Instance != null)
                {
                    _deleteTimeCoroutine = WaitForDeleteCoroutine();
                    StartCoroutine(_deleteTimeCoroutine);
                }
            };

            // A deletion request from the manager goes through the drag path, with this operation
            // as the target.
            newSumaVertical.OnDeletedOperation += (sumaVertical) =>
            {
                _temporalDeletableOperation = sumaVertical;
                DeleteOperation(true);
            };

            // Once the operation has started, each pointer-down on its drag component raises it in
            // sorting order, and it is raised once immediately.
            newSumaVertical.VerticalOperation.OnStarted += () =>
            {
                newSumaVertical.VerticalOperation.DraggableComponent.OnPointerDownEvent += ManageSelectedOperationSortingOrder;
                ManageSelectedOperationSortingOrder(newSumaVertical.VerticalOperation.gameObject);
            };

            //Es col·loca la nova operació a l'esquerra de l'última
            if (_operations.Count > 0)
            {
                // Places the new operation 300 units left of the last one's anchored position. If
                // x falls below -300, the position resets to (0,-300,0). For example, last at
                // (0,0) gives (-300,0), and the next would be (-600,0), so it resets to
                // (0,-300,0).
                newSumaVertical.VerticalOperation.Rt.anchoredPosition3D = _operations[_operations.Count - 1].VerticalOperation.Rt.anchoredPosition3D - new Vector3(300, 0, 0);
                if (newSumaVertical.VerticalOperation.Rt.anchoredPosition3D.x < -300)
                    newSumaVertical.VerticalOperation.Rt.anchoredPosition3D = new Vector3(0, -300, 0);
            }

            // Added after positioning, so the index used above still refers to the previous last
            // operation.
            _operations.Add(newSumaVertical);
            newSumaVertical.VerticalOperation.gameObject.GetComponent<DraggableBounds>().LeftPoint = _downLeft_bounds;
            newSumaVertical.VerticalOperation.gameObject.GetComponent<DraggableBounds>().RightPoint = _upRight_bounds;
            newSumaVertical.VerticalOperation.IsOperationActive = true;
        }

        /// <summary>
        /// Send selected operation to top layer and sends the rest back
        /// </summary>
        /// <param name="operation">Operation gameobject</param>
        void ManageSelectedOperationSortingOrder(GameObject operation)
        {
            // Every operation gets sortingOrder 1, and the one whose game object matches gets 2.
            foreach (VerticalOpsManager scriptOperation in _operations)
            {
                scriptOperation.VerticalOperation.Canvas.sortingOrder = 1;
                if (scriptOperation.VerticalOperation.gameObject == operation)
                {
                    scriptOperation.VerticalOperation.Canvas.sortingOrder++;
                }
            }
        }

        /// <summary>
        /// Zoom in o zoom out de l'operació activa
        /// </summary>
        public void ZoomAction()
        {
            // Does nothing when there are no operations or a zoom animation is still running.
            if (_operations.Count == 0 || _growCoroutine != null)
            {
                return;
            }

            VerticalOpsManager activeSum = null;
            activeSum = FindActiveOperation();

            Vector3 newScale = new Vector3(1.05f, 1.05f, 1.05f);
            if (activeSum != null)
            {
                // Below 1.05 the target becomes 1.05, otherwise 0.95. So 1.0 goes to 1.05, then
                // 0.95, then 1.05, and it never returns to 1.
                newScale = activeSum.VerticalOperation.Rt.localScale.x < 1.05f ? new Vector3(1.05f, 1.05f, 1.05f) : new Vector3(0.95f, 0.95f, 0.95f);
            }

            // The animation starts only when an active operation exists.
            if (Instance != null && activeSum != null)
            {
                _growCoroutine = LerpCoroutine(activeSum.VerticalOperation, newScale);
                StartCoroutine(_growCoroutine);
            }
        }

        /// <summary>
        /// Ativar o desactivar el b10 (per l'algorisme clàssic de suma i resta)
        /// </summary>
        public void SwitchB10()
        {
            VerticalOpsManager activeSum = FindActiveOperation();
            if (activeSum != null)
            {
                activeSum.SwitchB10();
            }
        }

        /// <summary>
        /// Amagar la finestra de la suma seleccionada
        /// </summary>
        public void HiddeKeyboard_btn()
        {
            // Also runs on every deselection-zone click, because Awake subscribes it.
            VerticalOpsManager activeSum = null;
            activeSum = FindActiveOperation();

            if (activeSum != null)
            {
                // Destrueix l'operació si està buida
                if (activeSum.VerticalOperation.InputFieldsWithNumericValue() == 0)
                {
                    // The non-drag path looks up the active operation again, which is this same
                    // one.
                    DeleteOperation(false);
                }
                else
                {
                    // Ocultem el teclat i la fletxa de l'operació activa
                    activeSum.VerticalOperation.Keyboard.gameObject.SetActive(false);
                    activeSum.VerticalOperation.Keyboard.Arrow.gameObject.SetActive(false);
                    activeSum.VerticalOperation.IsOperationActive = false;
                    activeSum.VerticalOperation.Keyboard.DeselectInputField();
                }
            }
        }

        /// <summary>
        /// Esborra l'operació actual
        /// </summary>
        /// <param name="isDragDelete"> En cas de ser true s'ha arrastrat a la brosa en cas de ser false el botó de la tapa la brosa</param>
        public void DeleteOperation(bool isDragDelete = true)
        {
            // The non-drag path removes the active operation. The drag path removes
            // _temporalDeletableOperation, which is null once its 0.4 s window has passed.
            if (!isDragDelete)
            {
                VerticalOpsManager activeSum = FindActiveOperation();

                if (activeSum != null)
                {
                    _operations.Remove(activeSum);
                    OnOperationDeleted?.Invoke(activeSum.VerticalOperation);
                    Destroy(activeSum.gameObject);
                    return;
                }
            }
            else if (isDragDelete)
            {
                if (_temporalDeletableOperation != null)
                {
                    _operations.Remove(_temporalDeletableOperation);
                    OnOperationDeleted?.Invoke(_temporalDeletableOperation.VerticalOperation);
                    Destroy(_temporalDeletableOperation.gameObject);
                }
            }
        }

        /// <summary>
        /// Esborrar totes les operacions instanciades
        /// </summary>
        public void DeleteAllOperations()
        {
            // Runs Count times. Each pass makes the first listed operation's keyboard active, so
            // FindActiveOperation returns element 0 and that element is deleted. For example,
            // three operations are removed in list order.
            int numOp = _operations.Count;
            for (int i = numOp; i > 0; i--)
            {
                _operations[0].VerticalOperation.Keyboard.gameObject.SetActive(true);
                DeleteOperation(false);
            }
        }

        public RectangularMultiplicationModelScheme NewMultiplicationOperation(Transform parent)
        {
            // Instantiates the prefab under parent and keeps the reference for
            // DeleteMultiplications.
            _multiplicationInstance = _rectangularMultiplicationPrefab.gameObject.InstantiateAndGet<RectangularMultiplicationModelScheme>(parent, false);
            return _multiplicationInstance;
        }

        public DDWidget NewDivisionOperation(Transform parent)
        {
            // Instantiates the prefab under parent and keeps the reference for DeleteDivisions.
            _divisionInstance = _divisionsPrefab.gameObject.InstantiateAndGet<DDWidget>(parent, false);
            return _divisionInstance;
        }

        /// <summary>
        /// Clears all vertical operations first, then the multiplication and division widgets.
        /// </summary>
        public void Reset()
        {
            DeleteAllOperations();
            DeleteMultiplications();
            DeleteDivisions();
        }

        private void DeleteDivisions()
        {
            // Destroys the division widget only if one has been created.
            if (_divisionInstance != null)
            {
                Destroy(_divisionInstance.gameObject);
            }
        }

        private void DeleteMultiplications()
        {
            // Destroys the multiplication widget only if one has been created.
            if (_multiplicationInstance != null)
            {
                Destroy(_multiplicationInstance.gameObject);
            }
        }
    }
}
