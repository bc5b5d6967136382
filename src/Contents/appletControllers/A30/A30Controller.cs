/*
 * Runs a two-step exercise that adds or subtracts across ten on a number line, the train, whose
 * slots 0 to 20 sit 52 units apart from x = -520. In hyper step 0 the student drags arrows onto
 * the train: OnArrowSelectedGO starts a drag, Update moves the arrow with the pointer, and
 * OnArrowDeselected snaps it to a slot through FindGoalPosition and records up to two arrows as
 * length and slot. In step 1 the correct arrows are drawn and the student types the result.
 * ManageResult checks either input, and HelpAction gives two levels of help.
 */
using Core.Contents;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Definitions.General;

namespace Contents.AppletControllers.A30
{
    public class A30Controller : Core.Contents.Applet
    {
        #region Serialize fields

        [SerializeField]
        private TextMeshProUGUI _operacioTextbox;
        [SerializeField]
        private GameObject _cartellInici;
        [SerializeField]
        private GameObject _cartellFinal;
        [SerializeField]
        private GameObject _fletxesScrollEndavant;
        [SerializeField]
        private GameObject _fletxesScrollEndarrere;
        [SerializeField]
        private GameObject _fletxesTrenEndavant;
        [SerializeField]
        private GameObject _fletxesTrenEndarrere;
        [SerializeField]
        private GameObject _fletxesAjuda;
        [SerializeField]
        private Transform _fletxaAjudaEsquerra;
        [SerializeField]
        private Transform _fletxaAjudaDreta;
        [SerializeField]
        private NumericKeyBoard _teclatNumeric;
        [SerializeField]
        private GameObject _FletxesColocadesTren;
        [SerializeField]
        private QuavezoInputField _inputField;
        [SerializeField]
        private Contents.Tools.SmartDraggAnimationController _smartDraggAnimation;
        [SerializeField]
        private ScrollRect _scrollFletxes;

        /// <summary>
        /// Exercises played in order, indexed by CurrentStatement; each gives the start number, the
        /// jump size and whether it is an addition.
        /// </summary>
        [SerializeField]
        private Statement[] _statements;


        #endregion

        #region Private fields

        /// <summary>
        /// Blocks OnSubmitButtonClick while ManageResult is running, from LockUI until three
        /// seconds after the base submit.
        /// </summary>
        private bool _isReady = false;
        /// <summary>
        /// Help levels already given for the current statement; the first shows the two correct
        /// arrows in a help panel, the second also places the left one on the train.
        /// </summary>
        private bool _ajuda1Feta = false;
        private bool _ajuda2Feta = false;
        /// <summary>
        /// Arrows currently lying on the train; at two the arrow list is hidden and submit is
        /// shown, below two the reverse.
        /// </summary>
        private int _numFletxesColocades = 0;
        /// <summary>
        /// Length of the arrow being dragged, passed in by OnArrowSelectedGO; -1 when nothing is
        /// dragged.
        /// </summary>
        private int _actualFletxaNum = 0;
        /// <summary>
        /// Length of the jump that reaches ten, e.g. 8 + 5 gives 10 - 8 = 2 and 13 - 5 gives 13 -
        /// 10 = 3.
        /// </summary>
        private int _pas10;
        /// <summary>
        /// Length of the jump left after reaching ten, e.g. 8 + 5 gives 5 - 2 = 3 and 13 - 5 gives
        /// 5 - 3 = 2.
        /// </summary>
        private int _pasResta;
        /// <summary>
        /// Help panel slot the dragged arrow came from (1 left, 2 right, -1 none), so that slot's
        /// arrow can be hidden on a good drop or shown again on a failed one.
        /// </summary>
        private int _selectedFletxaAjuda = 0;
        /// <summary>
        /// The two arrows the student placed, each stored as length and train slot, or -1 when
        /// empty; IsInputOk accepts them in either order.
        /// </summary>
        private int _alumnResultFletxa1Num = 0;
        private int _alumnResultFletxa1Pos = 0;
        private int _alumnResultFletxa2Num = 0;
        private int _alumnResultFletxa2Pos = 0;
        /// <summary>
        /// Role of the dragged arrow: -1 a new copy, 0 already on the train but matching no record,
        /// 1 or 2 the record it fills.
        /// </summary>
        private int _fletxaDinsTrenNum = 0;
        /// <summary>
        /// Expected typed answer of step 1, kept so ManageResult can show it in green after a wrong
        /// answer.
        /// </summary>
        private int _resultOk = 0;
        private IEnumerator _routine;

        /// <summary>
        /// Arrow picked by the student
        /// </summary>
        private GameObject _actualFletxa;
        /// <summary>
        /// Use to transform screen coordinates to world coordinates
        /// </summary>
        private Camera _mainCamera;
        /// <summary>
        /// Allows only one drag at a time; OnArrowSelectedGO clears it and OnArrowDeselected sets
        /// it again.
        /// </summary>
        private bool _isDragAllowed = true;
        /// <summary>
        /// True while the tutorial loop animation plays, set by the animation events; drags are
        /// ignored meanwhile.
        /// </summary>
        private bool _isAnimationPlaying = false;

        private Vector2 _mida = Vector2.zero;
        private Vector3 _position = Vector3.zero;

        #endregion

        // Serializable vars

        [System.Serializable]
        private struct Statement
        {
            /// <summary>
            /// Start number; it also gives the start sign's slot, e.g. 8 is placed at x = -520 + 8
            /// * 52 = -104.
            /// </summary>
            [SerializeField]
            private int _numero;
            /// <summary>
            /// Jump size; LoadHyperStep shows child Salt - 1 of the lap arrow container, so it must
            /// be at least 1 and within that container's child count.
            /// </summary>
            [SerializeField]
            private int _salt;
            /// <summary>
            /// True for addition, false for subtraction; picks the forward or backward arrow sets,
            /// the statement text and the rule in IsInputOk.
            /// </summary>
            [SerializeField]
            private bool _suma;
            [SerializeField]
            private bool _showTutorial;
            [SerializeField]
            private TutorialStruct _tutorialInfo;

            public int Numero
            {
                get
                {
                    return _numero;
                }
            }
            public int Salt
            {
                get
                {
                    return _salt;
                }
            }
            public bool Suma
            {
                get
                {
                    return _suma;
                }
            }
            public bool ShowTutorial
            {
                get
                {
                    return _showTutorial;
                }
            }
            public TutorialStruct TutorialInfo
            {
                get
                {
                    return _tutorialInfo;
                }
            }
        }

        /// <summary>
        /// Tutorial objects: in step 0 ArrowToDrag is animated toward TransformTarget, and in step
        /// 1 the hands are shown one per typed digit.
        /// </summary>
        [System.Serializable]
        private struct TutorialStruct
        {
            [SerializeField]
            private GameObject _arrowToDrag;
            [SerializeField]
            private GameObject _transformTarget;
            [SerializeField]
            private GameObject[] _clickHandsInOrder;

            public GameObject ArrowToDrag
            {
                get
                {
                    return _arrowToDrag;
                }
            }
            public GameObject TransformTarget
            {
                get
                {
                    return _transformTarget;
                }
            }
            public GameObject[] ClickHands
            {
                get
                {
                    return _clickHandsInOrder;
                }
            }
        }


        private void Start()
        {
            OnInit();
            _isReady = true;
            _resultOk = 0;
            Cursor.visible = true;
            _mainCamera = Camera.main;
            // These two events keep _isAnimationPlaying and the UI lock in step with the tutorial
            // loop animation.
            _smartDraggAnimation.OnAnimationIsCompleted += TutorialAnimationComplete;
            _smartDraggAnimation.OnLoopAnimationStart += TutorialAnimationStart;
            LoadHyperStep();
        }

        private void Update()
        {
            if (_actualFletxa != null)
            {
                // Screen point to world point, then z is zeroed so the arrow stays on the canvas
                // plane.
                _position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
                _position.z = 0;
                _mida = _actualFletxa.GetComponent<RectTransform>().sizeDelta;
                // Shifts the arrow left by half its width scaled by 1/100, e.g. a width of 104
                // moves it 0.52 world units.
                _position.x -= _mida.x / 100 / 2;
                _actualFletxa.transform.position = _position;
            }
            if (CurrentHyperStep > 0)
            {
                // In the typing step, submit is shown only while the input holds at least one
                // character.
                SubmitButton.gameObject.SetActive(!string.IsNullOrEmpty(_inputField.AttachedText.text));
            }
        }

        #region Inherited methods

        protected override void LoadHyperStep()
        {
            base.LoadHyperStep();
            // Step 0 resets all drag, record and help state, because the same controller is reused
            // for each statement.
            if (CurrentHyperStep == 0)
            {
                _alumnResultFletxa1Num = -1;
                _alumnResultFletxa1Pos = -1;
                _alumnResultFletxa2Num = -1;
                _alumnResultFletxa2Pos = -1;
                _selectedFletxaAjuda = -1;
                _numFletxesColocades = 0;
                SubmitButton.gameObject.SetActive(false);
                _teclatNumeric.CloseAnimatedNumericKeyboard();
                _cartellFinal.transform.GetChild(0).gameObject.SetActive(false);
                _ajuda1Feta = false;
                _ajuda2Feta = false;
                _actualFletxa = null;
                _actualFletxaNum = -1;
                _fletxaDinsTrenNum = -1;
                _position = Vector3.zero;
                _scrollFletxes.horizontal = true;

                if (_statements[CurrentStatement].Suma)
                {
                    StatementTextComponent.Translator.SetImmediate("S121");
                    if (!IsFirstStatement)
                        StatementTextComponent.SoundTranslator.Stop();
                    // Addition crosses ten going up, e.g. 8 + 5: 2 to reach ten, then 3 more.
                    _pas10 = 10 - _statements[CurrentStatement].Numero;
                    _pasResta = _statements[CurrentStatement].Salt - _pas10;
                }
                else
                {
                    StatementTextComponent.Translator.SetImmediate("S122");
                    if(!IsFirstStatement)
                        StatementTextComponent.SoundTranslator.Stop();
                    // Subtraction crosses ten going down, e.g. 13 - 5: 3 to reach ten, then 2
                    // more.
                    _pas10 = _statements[CurrentStatement].Numero - 10;
                    _pasResta = _statements[CurrentStatement].Salt - _pas10;
                }
                _cartellInici.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _statements[CurrentStatement].Numero.ToString();
                _inputField.Text = "";
                HideAllLapArrows();
                DestroyAllObjectsFrom(_fletxaAjudaDreta);
                DestroyAllObjectsFrom(_fletxaAjudaEsquerra);
                DestroyAllObjectsFrom(_FletxesColocadesTren.transform);
                var scrollFletxesContainer = _fletxesScrollEndarrere.transform.parent;
                scrollFletxesContainer.gameObject.SetActive(true);
                scrollFletxesContainer.parent.gameObject.SetActive(true);
                _fletxesAjuda.SetActive(false);
                // Start sign sits over slot Numero, 52 units per slot from -520.
                _cartellInici.GetComponent<RectTransform>().localPosition = new Vector3(-520 + (_statements[CurrentStatement].Numero * 52), 40, 0);

                if (_statements[CurrentStatement].Suma)
                {
                    _fletxesTrenEndavant.transform.GetChild(_statements[CurrentStatement].Salt - 1).gameObject.SetActive(true);
                    _fletxesScrollEndavant.SetActive(true);
                    _fletxesScrollEndarrere.SetActive(false);
                    _operacioTextbox.text = $"{_statements[CurrentStatement].Numero} + {_statements[CurrentStatement].Salt} = ?";
                    _cartellFinal.GetComponent<RectTransform>().localPosition = new Vector3(-520 + ((_statements[CurrentStatement].Numero + _statements[CurrentStatement].Salt) * 52), 40, 0);
                }
                else
                {
                    // Subtraction uses the backward arrows, with the end sign over Numero - Salt,
                    // e.g. 13 - 5 at slot 8.
                    _fletxesTrenEndarrere.transform.GetChild(_statements[CurrentStatement].Salt - 1).gameObject.SetActive(true);
                    _fletxesScrollEndavant.SetActive(false);
                    _fletxesScrollEndarrere.SetActive(true);
                    _operacioTextbox.text = $"{_statements[CurrentStatement].Numero} - {_statements[CurrentStatement].Salt} = ?";
                    _cartellFinal.GetComponent<RectTransform>().localPosition = new Vector3(-520 + ((_statements[CurrentStatement].Numero - _statements[CurrentStatement].Salt) * 52), 40, 0);
                }

                if (_statements[CurrentStatement].ShowTutorial)
                {
                    _smartDraggAnimation.StartAnimation(_statements[CurrentStatement].TutorialInfo.ArrowToDrag,
                        _statements[CurrentStatement].TutorialInfo.TransformTarget, true);
                    // Scrolling is locked during the tutorial animation, and StopTutorialAnimation
                    // unlocks it.
                    _scrollFletxes.horizontal = false;
                }
            }
            else
            {
                _inputField.AttachedText.text = "";
                // Step 1 hides the arrow list, opens the keyboard and shows the end sign's child,
                // then draws the two correct arrows itself.
                _fletxesScrollEndarrere.transform.parent.parent.gameObject.SetActive(false);
                _teclatNumeric.OpenAnimatedNumericKeyboard();
                _cartellFinal.transform.GetChild(0).gameObject.SetActive(true);
                _inputField.ManualSelect();
                SubmitButton.gameObject.SetActive(true);
                StatementTextComponent.Translator.SetImmediate("S120");
                if (!IsFirstStatement)
                    StatementTextComponent.SoundTranslator.Stop();
                DestroyAllObjectsFrom(_FletxesColocadesTren.transform);
                // First the reach-ten arrow, then the remaining one, which gets Salt so that
                // SetArrowToTrain takes the second-arrow branch.
                var arrow = GetHelpArrow(1).InstantiateAndGet<Transform>(_FletxesColocadesTren.transform);
                SetArrowToTrain(arrow);
                arrow = GetHelpArrow(2).InstantiateAndGet<Transform>(_FletxesColocadesTren.transform);
                SetArrowToTrain(arrow, _statements[CurrentStatement].Salt);
                if (_statements[CurrentStatement].ShowTutorial)
                {
                    StartCoroutine(SecondStepTutorialCoroutine(_statements[CurrentStatement].TutorialInfo.ClickHands));
                }
            }
            
        }

        #endregion

        #region Operations

        #region Create copies

        /// <summary>
        /// Returns the scroll list arrow for the reach-ten jump (1) or for the remaining jump (2),
        /// taken by child index length - 1 from the forward or backward set, so _pas10 and
        /// _pasResta must be at least 1; any other number logs an error and gives null.
        /// </summary>
        private GameObject GetHelpArrow(int numFletxa)
        {
            switch (numFletxa)
            {
                case 1:
                    if (!_statements[CurrentStatement].Suma)
                        return _fletxesScrollEndarrere.transform.GetChild(_pas10 - 1).gameObject;
                    else
                        return _fletxesScrollEndavant.transform.GetChild(_pas10 - 1).gameObject;
                case 2:
                    if (!_statements[CurrentStatement].Suma)
                        return _fletxesScrollEndarrere.transform.GetChild(_pasResta - 1).gameObject;
                    else
                        return _fletxesScrollEndavant.transform.GetChild(_pasResta - 1).gameObject;
            }

            Debug.LogError("The arrow you want to access does not exist");

            return null;
        }

        /// <summary>
        /// Sets the arrow GameObject where it corresponds to be because arrow is no longer part of a scrollView
        /// </summary>
        private void SetArrowToTrain(Transform arrow, float salt = 0)
        {
            // A salt of 0 marks the reach-ten arrow. For addition it starts at Numero, while for
            // subtraction it starts at x = 0 (slot 10), since a backward arrow is stored by its
            // lower end.
            if (salt == 0)
            {
                if (_statements[CurrentStatement].Suma)
                {
                    SetArrowToPosition(arrow, new Vector3(-520 + ((_statements[CurrentStatement].Numero) * 52), -85, 0));
                }
                else
                {
                    SetArrowToPosition(arrow, new Vector3(0, -85, 0));
                }
            }
            else
            {
                // The second arrow starts at slot 10 for addition, and at slot Numero - salt for
                // subtraction, e.g. 13 - 5 at slot 8, x = -104.
                if (_statements[CurrentStatement].Suma)
                {
                    SetArrowToPosition(arrow, new Vector3(0, -85, 0));
                }
                else
                {
                    SetArrowToPosition(arrow, new Vector3(-520 + ((_statements[CurrentStatement].Numero - salt) * 52), -85, 0));
                }
            }
            arrow.gameObject.SetActive(true);
            // Removing the EventTrigger keeps this arrow from being dragged again.
            Destroy(arrow.GetComponent<EventTrigger>());
        }

        private void SetArrowToPosition(Transform arrow, Vector3 newPosition)
        {
            arrow.localPosition = newPosition;
        }

        #endregion

        private void HideAllLapArrows()
        {
            foreach (Transform t in _fletxesTrenEndavant.transform)
            {
                t.gameObject.SetActive(false);
            }
            foreach (Transform t in _fletxesTrenEndarrere.transform)
            {
                t.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Destroy only takes effect at the end of the frame, so iterating the children while
        /// destroying them still visits each one.
        /// </summary>
        private void DestroyAllObjectsFrom(Transform container)
        {
            foreach (Transform t in container)
            {
                Destroy(t.gameObject);
            }
        }

        protected override void HelpAction(bool calledByHelper)
        {
            base.HelpAction(calledByHelper);
            // Each help level clears the placed arrows and the records, so the student restarts
            // from the help state.
            LockUI();
            SubmitButton.gameObject.SetActive(true);
            _alumnResultFletxa1Num = -1;
            _alumnResultFletxa1Pos = -1;
            _alumnResultFletxa2Num = -1;
            _alumnResultFletxa2Pos = -1;
            _numFletxesColocades = 0;
            // Submit ends hidden, because the train is empty after the clear.
            SubmitButton.gameObject.SetActive(false);
            DestroyAllObjectsFrom(_FletxesColocadesTren.transform);
            StopTutorialAnimation();
            if (!_ajuda1Feta)
            {
                _ajuda1Feta = true;
                var scrollFletxesContainer = _fletxesScrollEndarrere.transform.parent;
                scrollFletxesContainer.gameObject.SetActive(false);
                scrollFletxesContainer.parent.gameObject.SetActive(false);
                _fletxesAjuda.SetActive(true);
                // Copies of the two correct arrows are moved left by half their width inside the
                // left and right help slots.
                var h = Instantiate(GetHelpArrow(1), _fletxaAjudaEsquerra);
                SetArrowToPosition(h.transform, new Vector3(-(h.GetComponent<RectTransform>().rect.width / 2), 0, 0));
                h.SetActive(true);
                h = Instantiate(GetHelpArrow(2), _fletxaAjudaDreta);
                SetArrowToPosition(h.transform, new Vector3(-(h.GetComponent<RectTransform>().rect.width / 2), 0, 0));
                h.SetActive(true);
            }
            else if (!_ajuda2Feta)
            {
                _ajuda2Feta = true;
                // The second help moves the left help arrow onto the train at its correct slot and
                // records it as arrow 1, leaving only the right arrow for the student.
                var arrow = _fletxaAjudaEsquerra.GetChild(0).gameObject;
                arrow.SetActive(true);
                arrow.transform.SetParent(_FletxesColocadesTren.transform);
                _numFletxesColocades++;
                if (_statements[CurrentStatement].Suma)
                {
                    SetArrowToPosition(arrow.transform, new Vector3(-520 + ((_statements[CurrentStatement].Numero) * 52), -85, 0));
                }
                else
                {
                    SetArrowToPosition(arrow.transform, new Vector3(0, -85, 0));
                }

                Destroy(arrow.GetComponent<EventTrigger>());
                if (_statements[CurrentStatement].Suma)
                {
                    // For addition the reach-ten arrow starts at Numero; for subtraction it is
                    // stored at slot 10, its lower end.
                    _alumnResultFletxa1Num = _pas10;
                    _alumnResultFletxa1Pos = _statements[CurrentStatement].Numero;
                }
                else
                {
                    _alumnResultFletxa1Num = _pas10;
                    _alumnResultFletxa1Pos = 10;
                }
                _fletxaAjudaDreta.GetChild(0).gameObject.SetActive(true);
            }
            UnLockUI();
        }

        #endregion

        #region Validation of result

        #region Arrow Actions

        public void OnArrowSelectedGO(GameObject arrowID, int num)
        {
            if (!_isDragAllowed || UI.IsLocked || _isAnimationPlaying)
                return;

            _isDragAllowed = false;
            var fletxa = arrowID;
            _actualFletxaNum = num;
            
            // An arrow already on the train is picked up itself, and its current slot is matched
            // against the two records to learn which one it fills.
            if (arrowID.transform.parent == _FletxesColocadesTren.transform)
            {
                var pos = FindGoalPosition(fletxa.transform.localPosition, _actualFletxaNum);
                _fletxaDinsTrenNum = 0;
                if (num == _alumnResultFletxa1Num && pos == _alumnResultFletxa1Pos)
                    _fletxaDinsTrenNum = 1;
                else if (num == _alumnResultFletxa2Num && pos == _alumnResultFletxa2Pos)
                    _fletxaDinsTrenNum = 2;
                _actualFletxa = arrowID;
                // With only the first help given, the source slot is inferred from the arrow's
                // length and whether that help arrow is hidden, i.e. already used.
                if (_ajuda1Feta && !_ajuda2Feta)
                {
                    if (num == _pas10 && !_fletxaAjudaEsquerra.GetChild(0).gameObject.activeSelf)
                        _selectedFletxaAjuda = 1;
                    else if (num == _pasResta && !_fletxaAjudaDreta.GetChild(0).gameObject.activeSelf)
                        _selectedFletxaAjuda = 2;
                }
                else if (_ajuda1Feta && _ajuda2Feta)
                    _selectedFletxaAjuda = 2;
                
            }
            else
            {
                _fletxaDinsTrenNum = -1;
                // An arrow from the list or the help panel stays put; a copy placed under the
                // train is dragged instead.
                _actualFletxa = Instantiate(fletxa, _FletxesColocadesTren.transform);
                if (_ajuda1Feta && !_ajuda2Feta)
                    _selectedFletxaAjuda = arrowID.transform.parent == _fletxaAjudaEsquerra ? 1 : 2;
                else if (_ajuda1Feta && _ajuda2Feta)
                    _selectedFletxaAjuda = 2;
                
            }
        }

        public void OnArrowDeselected()
        {
            var pos = -1;
            if (_actualFletxa != null)
                pos = FindGoalPosition(_actualFletxa.transform.localPosition, _actualFletxaNum);


            // A failed drop destroys the dragged arrow, and a count is taken back only if the
            // arrow was already on the train; a new copy was never counted.
            if (pos == -1)
            {
                if (!_ajuda1Feta)
                {
                    Destroy(_actualFletxa);
                    if (_fletxaDinsTrenNum != -1)
                        _numFletxesColocades--;
                }
                else if (_ajuda1Feta && !_ajuda2Feta)
                {
                    Destroy(_actualFletxa);
                    if (_fletxaDinsTrenNum != -1)
                        _numFletxesColocades--;
                }
                else if (_ajuda1Feta && _ajuda2Feta)
                {
                    Destroy(_actualFletxa);
                    if (_fletxaDinsTrenNum != -1)
                        _numFletxesColocades--;
                }

                if(_numFletxesColocades < 2)
                {
                    _fletxesScrollEndarrere.transform.parent.parent.gameObject.SetActive(true);
                    SubmitButton.gameObject.SetActive(false);
                }

                // Makes the help arrow the drag came from visible again, so it can be tried once
                // more.
                if (_selectedFletxaAjuda == 1)
                {
                    _fletxaAjudaEsquerra.GetChild(0).gameObject.SetActive(true);
                }
                else if (_selectedFletxaAjuda == 2)
                {
                    _fletxaAjudaDreta.GetChild(0).gameObject.SetActive(true);
                }

                // Clears the record the removed arrow filled; an arrow with role 0 filled none.
                if (_fletxaDinsTrenNum == 1)
                {
                    _alumnResultFletxa1Num = -1;
                    _alumnResultFletxa1Pos = -1;
                }
                else if (_fletxaDinsTrenNum == 2)
                {
                    _alumnResultFletxa2Num = -1;
                    _alumnResultFletxa2Pos = -1;
                }
            }
            else
            {
                // A good drop updates the record the arrow already filled, or else takes the first
                // free record. If both are full, the arrow is counted but not recorded.
                if (_fletxaDinsTrenNum == 1)
                {
                    _alumnResultFletxa1Num = _actualFletxaNum;
                    _alumnResultFletxa1Pos = pos;
                    StopTutorialAnimation();
                }
                else if (_fletxaDinsTrenNum == 2)
                {
                    _alumnResultFletxa2Num = _actualFletxaNum;
                    _alumnResultFletxa2Pos = pos;
                    StopTutorialAnimation();
                }
                else if (_alumnResultFletxa1Num == -1)
                {
                    _alumnResultFletxa1Num = _actualFletxaNum;
                    _alumnResultFletxa1Pos = pos;
                    StopTutorialAnimation();
                }
                else if (_alumnResultFletxa2Num == -1)
                {
                    _alumnResultFletxa2Num = _actualFletxaNum;
                    _alumnResultFletxa2Pos = pos;
                    StopTutorialAnimation();
                }

                if (_fletxaDinsTrenNum == -1)
                {
                    _numFletxesColocades++;
                    StopTutorialAnimation();
                }

                // Snaps the arrow onto the slot, e.g. slot 10 gives x = 0 and y = -85.
                _actualFletxa.transform.localPosition = new Vector3(-520 + (pos * 52), -85, 0);
                if (_selectedFletxaAjuda == 1)
                {
                    _fletxaAjudaEsquerra.GetChild(0).gameObject.SetActive(false);
                }
                else if (_selectedFletxaAjuda == 2)
                {
                    _fletxaAjudaDreta.GetChild(0).gameObject.SetActive(false);
                }

                if (_numFletxesColocades >= 2)
                {
                    _fletxesScrollEndarrere.transform.parent.parent.gameObject.SetActive(false);
                    SubmitButton.gameObject.SetActive(true);
                }
                
            }
            // Reset on every drop so that the next OnArrowSelectedGO starts clean and Update stops
            // moving an arrow.
            _selectedFletxaAjuda = -1;
            _actualFletxa = null;
            _actualFletxaNum = -1;
            _fletxaDinsTrenNum = -1;
            _isDragAllowed = true;
        }

        #endregion

        /// <summary>
        /// Calculates if the given position is inside the boundaries of the train and returns where inside it is
        /// given the number of the arrow
        /// </summary>
        /// <returns>Position where inside the train. -1 if it does not fit.</returns>
        /// <param name="positionCartell">Current position of the arrow inside train</param>
        /// <param name="numCartell">Number of the arrow</param>
        private int FindGoalPosition(Vector3 positionCartell, int numCartell)
        {
            var correctPos = false;
            float pos;
            var i = 0;
            // The arrow must lie between y = -125 and 0, the train's height.
            if (positionCartell.y > 0 || positionCartell.y < -125)
                return -1;
            pos = -520;
            // Walks the slots until x lies strictly within 26 of the slot center, e.g. x = -100
            // fits slot 8 (-104); an x that lies exactly midway, such as -494, fits no slot.
            while (!correctPos && pos <= 520)
            {
                if (pos - 26 < positionCartell.x && pos + 26 > positionCartell.x)
                    correctPos = true;
                else
                {
                    i++;
                    pos = -520 + (i * 52);
                }
            }
            // The arrow must also end on the line, e.g. length 5 at slot 16 gives 21 > 20, so it
            // returns -1.
            if (!correctPos || i + numCartell > 20)
                return -1;
            return i;
        }

        public override void OnSubmitButtonClick()
        {
            // Ignores clicks while a result is being handled, after completion, or when the typing
            // step has an empty input.
            if (!_isReady || CurrentState == State.completed || (CurrentHyperStep > 0 && _inputField.AttachedText.text.Equals("")))
            {
                return;
            }
            StartCoroutine(ManageResult());
        }

        private IEnumerator ManageResult()
        {
            LockUI();
            _isReady = false;
            LastResult = IsInputOk();

            // A wrong typed answer shows red for 2 seconds and is then replaced by the right one
            // in green.
            if (!LastResult && CurrentHyperStep == 1)
            {
                _inputField.AttachedText.color = Color.red;
                yield return new WaitForSeconds(2);
                _inputField.AttachedText.text = _resultOk.ToString();
                _inputField.AttachedText.color = Color.green;
            }
            
            UnLockUI();
            base.OnSubmitButtonClick();
            // The colour and the ready flag are reset 3 seconds after the base submit.
            yield return new WaitForSeconds(3f);
            _inputField.AttachedText.color = Color.black;
            _isReady = true;
        }
        
        private bool IsInputOk()
        {
            switch (CurrentHyperStep)
            {
                case 0:
                    if (_statements[CurrentStatement].Suma)
                    {
                        // Addition, e.g. 8 + 5: one record must be length 2 at slot 8 and the
                        // other length 3 at slot 10, in either order.
                        if ((_alumnResultFletxa1Num == _pas10 &&
                            _alumnResultFletxa1Pos == _statements[CurrentStatement].Numero &&
                            _alumnResultFletxa2Num == _pasResta &&
                            _alumnResultFletxa2Pos == 10) ||
                            (_alumnResultFletxa2Num == _pas10 &&
                            _alumnResultFletxa2Pos == _statements[CurrentStatement].Numero &&
                            _alumnResultFletxa1Num == _pasResta &&
                            _alumnResultFletxa1Pos == 10))
                        {
                            SubmitButton.gameObject.SetActive(false);
                            return true;
                        }
                    }
                    else
                    {
                        // Subtraction records arrows by their lower end, e.g. 13 - 5: length 3 at
                        // slot 10 (10 + 3 = 13) and length 2 at slot 8 (8 + 2 = 10), in either
                        // order.
                        if ((_alumnResultFletxa1Pos + _alumnResultFletxa1Num == _statements[CurrentStatement].Numero &&
                            _alumnResultFletxa1Pos == 10 &&
                            _alumnResultFletxa2Pos + _alumnResultFletxa2Num == 10 &&
                            _alumnResultFletxa2Pos == _statements[CurrentStatement].Numero - _statements[CurrentStatement].Salt) ||
                            (_alumnResultFletxa2Pos + _alumnResultFletxa2Num == _statements[CurrentStatement].Numero &&
                            _alumnResultFletxa2Pos == 10 &&
                            _alumnResultFletxa1Pos + _alumnResultFletxa1Num == 10 &&
                            _alumnResultFletxa1Pos == _statements[CurrentStatement].Numero - _statements[CurrentStatement].Salt))
                        {
                            SubmitButton.gameObject.SetActive(false);
                            return true;
                        }
                    }
                    break;
                case 1:
                    if (_statements[CurrentStatement].Suma)
                        _resultOk = _statements[CurrentStatement].Numero + _statements[CurrentStatement].Salt;
                    else
                        _resultOk = _statements[CurrentStatement].Numero - _statements[CurrentStatement].Salt;
                    // Compares as text, so e.g. for 8 + 5 only "13" passes and "013" fails.
                    return _resultOk.ToString() == _inputField.AttachedText.text;
            }
            return false;
        }
        #endregion

        private void TutorialAnimationComplete()
        {
            _isAnimationPlaying = false;
            UI.UnLock();
        }

        private void TutorialAnimationStart()
        {
            _isAnimationPlaying = true;
            UI.Lock();
        }

        private IEnumerator SecondStepTutorialCoroutine(GameObject[] hands)
        {
            var index = 0;

            // Shows hand i until the input holds exactly i + 1 characters, e.g. two hands for a
            // two-digit answer.
            while(index < hands.Length)
            {
                hands[index].SetActive(true);
                yield return new WaitUntil(() => _inputField.AttachedText.text.Length == index + 1);
                hands[index].SetActive(false);
                index++;
            }
        }

        private void StopTutorialAnimation()
        {
            // Does nothing unless the animation plays, so the many callers in OnArrowDeselected
            // can call it freely.
            if (!_smartDraggAnimation.IsAnimationPlaying)
                return;

            _smartDraggAnimation.EndLoopAnimation();
            _scrollFletxes.horizontal = true;
            if (_statements[CurrentStatement].ShowTutorial)
                _statements[CurrentStatement].TutorialInfo.ArrowToDrag.transform.SetSiblingIndex(_pas10 - 1);
        }

    }
}
