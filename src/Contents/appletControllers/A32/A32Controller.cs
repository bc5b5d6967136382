/*
 * Runs a number-line exercise in which each statement adds an amount to a starting number, or
 * subtracts it, by passing through a multiple of ten. In hyperstep 0 the learner drags two jump
 * arrows from a palette onto a 21-slot track. OnArrowSelectedGO and OnArrowDeselected record each
 * placed arrow's length and slot, and IsInputOk accepts the pair only if one arrow reaches the ten
 * and the other covers the rest. In hyperstep 1 both correct arrows are laid on the track and the
 * learner types the result into the final sign. HelpAction first shows the two correct arrows and
 * then places the first one, writing to the same placement records the drag handlers use.
 * ManageResult evaluates the answer and hands it to the base Applet submit logic.
 */
using System.Collections;
using Core.Contents;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A32
{
    public class A32Controller : Applet
    {
        [SerializeField] TextMeshProUGUI _operacioTextbox = null;

        [SerializeField] GameObject _cartellInici = null;
        /// <summary>
        /// The start and end signs. Child 0 of each holds its text, and child 0 of _cartellFinal is
        /// the answer box, which is shown only in hyperstep 1.
        /// </summary>
        [SerializeField] GameObject _cartellFinal = null;

        /// <summary>
        /// Sums use the forward palette and subtractions the backward one. Children are ordered so
        /// that child index is arrow length minus one. The parent and grandparent of
        /// _fletxesScrollEndarrere are toggled to show or hide the whole palette area.
        /// </summary>
        [SerializeField] GameObject _fletxesScrollEndavant = null;
        [SerializeField] GameObject _fletxesScrollEndarrere = null;
        /// <summary>
        /// Hold one full-jump arrow per jump size. Only child _salt-1 of the matching container is
        /// shown for a statement.
        /// </summary>
        [SerializeField] GameObject _fletxesTrenEndavant = null;
        [SerializeField] GameObject _fletxesTrenEndarrere = null;

        /// <summary>
        /// Help panel with two slots, child 0 and child 1. Each slot holds one copy of a correct
        /// arrow while help is active.
        /// </summary>
        [SerializeField] GameObject _fletxesAjuda = null;
        /// <summary>
        /// Parent of every arrow on the track. FindGoalPosition reads arrow positions in this
        /// container's local space.
        /// </summary>
        [SerializeField] GameObject _fletxesColocadesTren = null;
        [SerializeField] GameObject _liniesReferencia = null;

        /// <summary>
        /// Indexed by CurrentStatement.
        /// </summary>
        [SerializeField] statement[] _statements = null;

        [SerializeField] GameObject _controlClick = null;

        /// <summary>
        /// Instruction text for each hyperstep index. LoadHyperStep picks the sum or subtraction
        /// array from _suma.
        /// </summary>
        [SerializeField] HyperstepContent[] _hyperStepSum = null;
        [SerializeField] HyperstepContent[] _hyperStepRest = null;

        /// <summary>
        /// AttachedText's colour carries the right or wrong feedback. Its text must be non-empty to
        /// submit in hyperstep 1.
        /// </summary>
        [SerializeField] QuavezoInputField _inputField = null;

        [SerializeField] GameObject _referenceLine = null;

        /// <summary>
        /// False until Start runs and during ManageResult, which stops OnSubmitButtonClick from
        /// starting a second evaluation.
        /// </summary>
        private bool _isReady = false;

        /// <summary>
        /// First and second help stages. HelpAction advances them in order, and LoadHyperStep
        /// clears them for hyperstep 0.
        /// </summary>
        private bool _ajuda1Feta = false;
        private bool _ajuda2Feta = false;
        /// <summary>
        /// _trobat, _comptador and _auxPosition are scratch state used only by FindGoalPosition.
        /// </summary>
        private bool _trobat;
        private int _comptador;
        /// <summary>
        /// Arrows currently on the track. Reaching 2 hides the palette and shows the submit button.
        /// </summary>
        private int _numFletxesColocades = 0;
        /// <summary>
        /// Length of the arrow being dragged, or -1 when none is.
        /// </summary>
        private int _actualFletxaNum = 0;
        /// <summary>
        /// Expected numeric answer, set by IsInputOk in hyperstep 1 and shown in green after a
        /// wrong answer.
        /// </summary>
        private int _resultOK = 0;
        /// <summary>
        /// _pas10 is the jump length up or down to the ten, and _pasResta is the rest of the jump;
        /// worked examples are in LoadHyperStep.
        /// </summary>
        private int _pas10;
        private int _pasResta;
        /// <summary>
        /// 1 or 2 when the dragged arrow comes from that help slot, so the slot's arrow can be
        /// hidden on a valid drop or shown again on a failed one; -1 otherwise.
        /// </summary>
        private int _selectedFletxaAjuda = -1;
        /// <summary>
        /// Two placement records, each an arrow length plus the slot of its left end; -1 means
        /// unset. IsInputOk accepts the records in either order.
        /// </summary>
        private int _alumnResultFletxa1Num = -1;
        private int _alumnResultFletxa1Pos = -1;
        private int _alumnResultFletxa2Num = -1;
        private int _alumnResultFletxa2Pos = -1;
        /// <summary>
        /// -1 for a fresh copy from the palette or help panel; 0 for an arrow already on the track
        /// that matches neither record; 1 or 2 when it matches that record.
        /// </summary>
        private int _fletxaDinsTrenNum = -1;
        /// <summary>
        /// Slot of a track arrow at the moment it is picked up. It is used to match the arrow
        /// against the placement records.
        /// </summary>
        private int _oldGoalPosition;

        private float _auxPosition = 0;

        /// <summary>
        /// Object that follows the mouse in Update; null when nothing is being dragged.
        /// </summary>
        private GameObject _actualFletxa = null;
        /// <summary>
        /// Cleared when an arrow is picked up and set again in OnArrowDeselected, so only one arrow
        /// is dragged at a time.
        /// </summary>
        private bool _isDragAllowed = true;
        private Camera _mainCamera = null;
        private Vector2 _size = Vector2.zero;
        private Vector3 _position = Vector3.zero;
        private GameObject _instanciatedReferenceLine;
        /// <summary>
        /// The clicked object. Palette and help arrows are copied from it rather than moved.
        /// </summary>
        private GameObject _actGO;

        private void Start()
        {
            OnInit();
            _isReady = true;
            _resultOK = 0;
            _mainCamera = Camera.main;
            Cursor.visible = true;
            // Slot i sits at x = -521.5 + 52*i. Slot 0 is at -521.5, slot 10 (the ten) at -1.5 and
            // slot 20 at 518.5; every other position in the class uses this grid.
            for (int i = 0; i < 21; i++)
            {
                _instanciatedReferenceLine = Instantiate(_referenceLine, _liniesReferencia.transform);
                _instanciatedReferenceLine.transform.localPosition = new Vector3(-521.5f+(i*52), -58, 0);
                _instanciatedReferenceLine.SetActive(true);
            }
            TutorialComponent.OnClose += CloseTutotiral;
        }

        private void Update()
        {
            if (_actualFletxa == null)
            {
                return;
            }

            // Converts the mouse position to world space and flattens z so the arrow stays in the
            // UI plane.
            _position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            _position.z = 0;

            _size = _actualFletxa.GetComponent<RectTransform>().sizeDelta;
            // Moves the arrow left by half its width divided by 100, so the cursor is not at its
            // left edge.
            _position.x = _position.x-_size.x/100/2;

            _actualFletxa.transform.position = _position;

            // Sits after the early return, so it runs only on frames where an arrow is being
            // dragged.
            if (_cartellFinal.transform.GetChild(0).gameObject.activeSelf)
            {
                SubmitButton.enabled = !string.IsNullOrEmpty(_cartellFinal.transform.GetComponentInChildren<TextMeshProUGUI>().text);
            }
        }

        public void CloseTutotiral()
        {
            // Reloads the hyperstep after the tutorial closes, but only on the pack's first
            // statement and when the pack is not being reset.
            if (CurrentStatement == MinPackStatement && !IsPackReset)
            {
                LoadHyperStep();
            }
        }

        public override void OnSubmitButtonClick()
        {
            // An empty typed answer is rejected only in hyperstep 1; in hyperstep 0 the placed
            // arrows are the answer.
            if (_isReady && CurrentState != State.completed && (!_inputField.AttachedText.text.Equals(string.Empty) || CurrentHyperStep != 1))
            {
                StartCoroutine(ManageResult());
            }
        }

        protected override void LoadHyperStep()
        {
            base.LoadHyperStep();
            _inputField.AttachedText.color = Color.black;

            // Hyperstep 0 clears every placement record, help stage and drag state left from the
            // previous statement before building the new one.
            if (CurrentHyperStep == 0)
            {
                _alumnResultFletxa1Num = -1;
                _alumnResultFletxa1Pos = -1;
                _alumnResultFletxa2Num = -1;
                _alumnResultFletxa2Pos = -1;
                _selectedFletxaAjuda = -1;
                _numFletxesColocades = 0;

                SubmitButton.gameObject.SetActive(false);
                Keyboard.CloseAnimatedNumericKeyboard();

                _cartellFinal.transform.GetChild(0).gameObject.SetActive(false);

                _ajuda1Feta = false;
                _ajuda2Feta = false;
                _actualFletxa = null;
                _actualFletxaNum = -1;
                _fletxaDinsTrenNum = -1;
                _position = Vector3.zero;

                if (_statements[CurrentStatement]._suma)
                {
                    // Distance up to the next ten, with integer division dropping the units. For
                    // 27 + 5: 27/10*10 = 20, so _pas10 = 10 - 7 = 3 and _pasResta = 5 - 3 = 2.
                    _pas10 = 10 - (_statements[CurrentStatement]._numero - (_statements[CurrentStatement]._numero / 10 * 10));
                    _pasResta = _statements[CurrentStatement]._salt - _pas10;
                }else
                {
                    // Distance down to the ten, which is the units digit. For 43 - 5: _pas10 = 3
                    // and _pasResta = 2.
                    _pas10 = _statements[CurrentStatement]._numero - (_statements[CurrentStatement]._numero / 10 * 10);
                    _pasResta = _statements[CurrentStatement]._salt - _pas10;
                }

                _cartellInici.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = _statements[CurrentStatement]._numero.ToString();
                _cartellFinal.transform.GetChild(0).GetComponentInChildren<TextMeshProUGUI>(true).text = "";

                HideAllLapArrows();

                DestroyAllObjectsFrom(_fletxesAjuda.transform.GetChild(0).transform);
                DestroyAllObjectsFrom(_fletxesAjuda.transform.GetChild(1).transform);
                DestroyAllObjectsFrom(_fletxesColocadesTren.transform);

                // Makes the palette area visible again, since both the second help and hyperstep 1
                // hide it.
                _fletxesScrollEndarrere.transform.parent.gameObject.SetActive(true);

                _fletxesScrollEndarrere.transform.parent.parent.gameObject.SetActive(true);

                _fletxesAjuda.SetActive(false);

                if (_statements[CurrentStatement]._suma)
                {
                    _fletxesTrenEndavant.transform.GetChild(_statements[CurrentStatement]._salt-1).gameObject.SetActive(true);

                    _fletxesScrollEndavant.SetActive(true);
                    _fletxesScrollEndarrere.SetActive(false);

                    _operacioTextbox.text = _statements[CurrentStatement]._numero+" + "+_statements[CurrentStatement]._salt+" = ?";

                    // For 27 + 5 the start sign goes to slot 7 and the end sign to slot 7 + 5 =
                    // 12.
                    _cartellInici.GetComponent<RectTransform>().localPosition=new Vector3(-521.5f+((_statements[CurrentStatement]._numero%10)*52), 25, 0);
                    _cartellFinal.GetComponent<RectTransform>().localPosition=new Vector3(-521.5f+(((_statements[CurrentStatement]._numero%10)+_statements[CurrentStatement]._salt)*52), 25, 0);
                }else
                {
                    _fletxesTrenEndarrere.transform.GetChild(_statements[CurrentStatement]._salt-1).gameObject.SetActive(true);

                    _fletxesScrollEndavant.SetActive(false);
                    _fletxesScrollEndarrere.SetActive(true);

                    _operacioTextbox.text = _statements[CurrentStatement]._numero+" - "+_statements[CurrentStatement]._salt+" = ?";

                    // For subtraction the start sits one ten higher. For 43 - 5 the start is slot
                    // 13 and the end is slot 13 - 5 = 8.
                    _cartellInici.GetComponent<RectTransform>().localPosition=new Vector3(-521.5f+(((_statements[CurrentStatement]._numero%10)+10)*52), 25, 0);
                    _cartellFinal.GetComponent<RectTransform>().localPosition=new Vector3(-521.5f+((((_statements[CurrentStatement]._numero%10)+10)-_statements[CurrentStatement]._salt)*52), 25, 0);
                }
            }else
            {
                // Hyperstep 1 hides the palette, opens the answer box and places both correct
                // arrows on the track, so the learner only has to type the result.
                _fletxesScrollEndarrere.transform.parent.parent.gameObject.SetActive(false);
                _cartellFinal.transform.GetChild(0).gameObject.SetActive(true);
                _inputField.enabled=true;
                _inputField.Text = "";
                _inputField.ManualSelect();
                SubmitButton.gameObject.SetActive(true);

                DestroyAllObjectsFrom(_fletxesColocadesTren.transform);

                SetArrowToTrain(GetHelpArrow(1).InstantiateAndGet<Transform>(_fletxesColocadesTren.transform)); 
                // A non-zero second argument tells SetArrowToTrain to place the second jump.
                SetArrowToTrain(GetHelpArrow(2).InstantiateAndGet<Transform>(_fletxesColocadesTren.transform), _statements[CurrentStatement]._salt);
            }

            StatementTextComponent.Translator.SetImmediate(_statements[CurrentStatement]._suma ? _hyperStepSum[CurrentHyperStep]._text : _hyperStepRest[CurrentHyperStep]._text);
            // Narration is stopped on every statement except the first.
            if (!IsFirstStatement) StatementTextComponent.SoundTranslator.Stop();
            _controlClick.SetActive(false);
        }


        private void HideAllLapArrows()
        {
            foreach (Transform arrowContainer in _fletxesTrenEndavant.transform)
            {
                arrowContainer.gameObject.SetActive(false);
            }
            foreach (Transform arrowContainer in _fletxesTrenEndarrere.transform)
            {
                arrowContainer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns the palette template, not a copy, so callers must instantiate it. 1 gives the
        /// jump-to-ten arrow and 2 the remainder arrow. Any other value logs an error and returns
        /// null.
        /// </summary>
        private GameObject GetHelpArrow(int numFletxa)
        {
            switch (numFletxa)
            {
                case 1:
                    if (!_statements[CurrentStatement]._suma)
                    {
                        return _fletxesScrollEndarrere.transform.GetChild(_pas10-1).gameObject;
                    }else
                    {
                        return _fletxesScrollEndavant.transform.GetChild(_pas10-1).gameObject;
                    }
                case 2:
                    if (!_statements[CurrentStatement]._suma)
                    {
                        return _fletxesScrollEndarrere.transform.GetChild(_pasResta-1).gameObject;
                    }else
                    {
                        return _fletxesScrollEndavant.transform.GetChild(_pasResta-1).gameObject;
                    }
            }

            Debug.LogError("The arrow you want to access does not exist");
            return null;
        }

        /// <summary>
        /// Destroy is deferred to the end of the frame, so the children can be iterated while they
        /// are being destroyed.
        /// </summary>
        private void DestroyAllObjectsFrom (Transform container)
        {
            foreach (Transform arrow in container)
            {
                Destroy(arrow.gameObject);
            }
        }

        /// <summary>
        /// With salt 0 it places the first jump: for a sum at the start slot, for a subtraction at
        /// slot 10. Otherwise it places the second jump: for a sum at slot 10, for a subtraction at
        /// the end slot. For 43 - 5 that is 13 - 5 = 8.
        /// </summary>
        private void SetArrowToTrain(Transform arrow, float salt = 0)
        {
            if (salt == 0)
            {
                if (_statements[CurrentStatement]._suma)
                {
                    SetArrowToPosition(arrow, new Vector3(-521.5f+((_statements[CurrentStatement]._numero%10)*52), -125, 0));
                }else
                {
                    SetArrowToPosition(arrow, new Vector3(-1.5f, -125, 0));
                }
            }else
            {
                if (_statements[CurrentStatement]._suma)
                {
                    SetArrowToPosition(arrow, new Vector3(-1.5f, -125, 0));
                }else
                {
                    SetArrowToPosition(arrow, new Vector3(-521.5f+((((_statements[CurrentStatement]._numero%10)+10)-salt)*52), -125, 0));
                }
            }
            arrow.gameObject.SetActive(true);
            // Removing the EventTrigger stops this placed arrow from firing the drag handlers.
            Destroy(arrow.GetComponent<UnityEngine.EventSystems.EventTrigger>());
        }

        private void SetArrowToPosition(Transform arrow, Vector3 newPosition)
        {
            arrow.localPosition = newPosition;
        }

        /// <summary>
        /// Each call clears the track and the placement records. The first call only shows the
        /// correct arrows in the help panel. The second call also places the first arrow. Later
        /// calls only clear.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            base.HelpAction(calledByHelper);
            LockUI();
            
            SubmitButton.gameObject.SetActive(true);

            _alumnResultFletxa1Num = -1;
            _alumnResultFletxa1Pos = -1;
            _alumnResultFletxa2Num = -1;
            _alumnResultFletxa2Pos = -1;
            _numFletxesColocades = 0;

            SubmitButton.gameObject.SetActive(false);

            foreach (Transform arrow in _fletxesColocadesTren.transform)
            {
                Destroy(arrow.gameObject);
            }

            if (!_ajuda1Feta)
            {
                _ajuda1Feta = true;

                _fletxesScrollEndarrere.transform.parent.gameObject.SetActive(false);

                _fletxesScrollEndarrere.transform.parent.parent.gameObject.SetActive(false);

                _fletxesAjuda.SetActive(true);

                GameObject instanciatedGO1;
                instanciatedGO1 = Instantiate(GetHelpArrow(1), _fletxesAjuda.transform.GetChild(0).transform);
                // Offsets by half the rect width, the same left shift Update applies while
                // dragging.
                instanciatedGO1.transform.localPosition = new Vector3(-(instanciatedGO1.GetComponent<RectTransform>().rect.width/2), 0, 0);
                instanciatedGO1.SetActive(true);

                GameObject instanciatedGO2;
                instanciatedGO2 = Instantiate(GetHelpArrow(2), _fletxesAjuda.transform.GetChild(1).transform);
                instanciatedGO2.transform.localPosition = new Vector3(-(instanciatedGO2.GetComponent<RectTransform>().rect.width/2), 0, 0);
                instanciatedGO2.SetActive(true);
            }else if (!_ajuda2Feta)
            {
                _ajuda2Feta = true;

                GameObject instanciatedGO1;

                // Moves the existing help copy onto the track instead of instantiating, so help
                // slot 0 is emptied and the arrow is counted and recorded as placement 1.
                instanciatedGO1 = _fletxesAjuda.transform.GetChild(0).GetChild(0).gameObject;
                instanciatedGO1.SetActive(true);
                instanciatedGO1.transform.SetParent(_fletxesColocadesTren.transform);
                _numFletxesColocades+=1;
                if (_statements[CurrentStatement]._suma)
                {
                    instanciatedGO1.transform.localPosition = new Vector3(-521.5f+((_statements[CurrentStatement]._numero%10)*52), -125, 0);
                }else
                {
                    instanciatedGO1.transform.localPosition = new Vector3(-1.5f, -125, 0);
                }
                Destroy(instanciatedGO1.GetComponent<UnityEngine.EventSystems.EventTrigger>());

                if (_statements[CurrentStatement]._suma)
                {
                    _alumnResultFletxa1Num = _pas10;
                    _alumnResultFletxa1Pos=_statements[CurrentStatement]._numero%10;
                }else
                {
                    _alumnResultFletxa1Num = _pas10;
                    _alumnResultFletxa1Pos=10;
                }

                GameObject instanciatedGO2;
                instanciatedGO2 = _fletxesAjuda.transform.GetChild(1).GetChild(0).gameObject;
                // Reactivated because it may have been hidden when the learner dropped it before
                // asking for more help.
                instanciatedGO2.SetActive(true);
            }

            UnLockUI();
        }

        /// <summary>
        /// Called when an arrow is pressed. An arrow already on the track is dragged as it is. Any
        /// other arrow is copied into the track container and the copy is dragged.
        /// </summary>
        public void OnArrowSelectedGO(GameObject arrowID, int num)
        {
            if (!_isDragAllowed) { return; }
            _isDragAllowed = false;

            _actGO = arrowID;

            _actualFletxaNum = num;

            if (arrowID.transform.parent == _fletxesColocadesTren.transform)
            {
                _oldGoalPosition = FindGoalPosition(_actGO.transform.localPosition, _actualFletxaNum);
                _fletxaDinsTrenNum = 0;
                
                // Works out which placement record this arrow fills, so OnArrowDeselected can
                // update or clear that record.
                if (num == _alumnResultFletxa1Num && _oldGoalPosition == _alumnResultFletxa1Pos)
                {
                    _fletxaDinsTrenNum = 1;
                }else if (num == _alumnResultFletxa2Num && _oldGoalPosition == _alumnResultFletxa2Pos)
                {
                    _fletxaDinsTrenNum = 2;
                }

                _actualFletxa = arrowID;

                if (_ajuda1Feta && !_ajuda2Feta)
                {
                    // An inactive help arrow means this track arrow was taken from that slot. If
                    // the arrow is dropped off the track, that slot is restored.
                    if (num == _pas10 && !_fletxesAjuda.transform.GetChild(0).transform.GetChild(0).gameObject.activeSelf)
                    {
                        _selectedFletxaAjuda = 1;
                    }else if (num == _pasResta && !_fletxesAjuda.transform.GetChild(1).transform.GetChild(0).gameObject.activeSelf)
                    {
                        _selectedFletxaAjuda = 2;
                    }
                }else if (_ajuda1Feta && _ajuda2Feta)
                {
                    // After the second help only the remainder arrow is still free to move, so its
                    // slot is the one tracked.
                    _selectedFletxaAjuda = 2;
                }
            }else
            {
                _fletxaDinsTrenNum = -1;
                _actualFletxa = Instantiate(_actGO, _fletxesColocadesTren.transform);

                if (_ajuda1Feta && !_ajuda2Feta)
                {
                    // A palette copy counts as help 1 only if it came from help slot 0.
                    _selectedFletxaAjuda = arrowID.transform.parent == _fletxesAjuda.transform.GetChild(0) ? 1 : 2;
                }else if (_ajuda1Feta && _ajuda2Feta)
                {
                    _selectedFletxaAjuda = 2;
                }
            }
        }

        /// <summary>
        /// Drop handler. An invalid slot deletes the arrow and undoes its count, record and
        /// help-slot state. A valid slot snaps the arrow there and records it. In both cases the
        /// drag state is reset.
        /// </summary>
        public void OnArrowDeselected()
        {
            int goalPosition = -1;

            if (_actualFletxa != null)
            {
                goalPosition = FindGoalPosition(_actualFletxa.transform.localPosition, _actualFletxaNum);
            }

            // The three branches do the same thing whatever the help stage.
            if (goalPosition == -1)
            {
                if (!_ajuda1Feta)
                {
                    Destroy(_actualFletxa);
                    if (_fletxaDinsTrenNum != -1)
                    {
                        _numFletxesColocades-=1;
                    }
                }else if (_ajuda1Feta && !_ajuda2Feta)
                {
                    Destroy(_actualFletxa);
                    if (_fletxaDinsTrenNum != -1)
                    {
                        _numFletxesColocades-=1;
                    }
                }else if (_ajuda1Feta && _ajuda2Feta)
                {
                    Destroy(_actualFletxa);
                    if (_fletxaDinsTrenNum != -1)
                    {
                        _numFletxesColocades-=1;
                    }
                }

                // With fewer than two arrows the palette returns and submit is hidden again.
                if (_numFletxesColocades < 2)
                {
                    _fletxesScrollEndarrere.transform.parent.parent.gameObject.SetActive(true);
                    SubmitButton.gameObject.SetActive(false);
                }

                if (_selectedFletxaAjuda == 1)
                {
                    _fletxesAjuda.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                }else if (_selectedFletxaAjuda == 2)
                {
                    _fletxesAjuda.transform.GetChild(1).GetChild(0).gameObject.SetActive(true);
                }

                if(_fletxaDinsTrenNum == 1)
                {
                    _alumnResultFletxa1Num = -1;
                    _alumnResultFletxa1Pos = -1;
                }else if (_fletxaDinsTrenNum == 2)
                {
                    _alumnResultFletxa2Num = -1;
                    _alumnResultFletxa2Pos = -1;
                }
            }else
            {
                if(_fletxaDinsTrenNum == 1)
                {
                    _alumnResultFletxa1Num = _actualFletxaNum;
                    _alumnResultFletxa1Pos = goalPosition;
                }else if (_fletxaDinsTrenNum == 2)
                {
                    _alumnResultFletxa2Num = _actualFletxaNum;
                    _alumnResultFletxa2Pos = goalPosition;
                }else  if (_alumnResultFletxa1Num == -1)
                {
                    _alumnResultFletxa1Num = _actualFletxaNum;
                    _alumnResultFletxa1Pos = goalPosition;
                }else if (_alumnResultFletxa2Num == -1)
                {
                    _alumnResultFletxa2Num = _actualFletxaNum;
                    _alumnResultFletxa2Pos = goalPosition;
                }

                // Only a new arrow raises the count, so moving a placed arrow does not count it
                // twice.
                if (_fletxaDinsTrenNum == -1)
                {
                    _numFletxesColocades+=1;
                }

                // Snaps to the slot grid at the track's height of -125.
                _actualFletxa.transform.localPosition=new Vector3(-521.5f+(goalPosition*52), -125, 0);

                if (_selectedFletxaAjuda == 1)
                {
                    _fletxesAjuda.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
                }else if (_selectedFletxaAjuda == 2)
                {
                    _fletxesAjuda.transform.GetChild(1).GetChild(0).gameObject.SetActive(false);
                }

                if (_numFletxesColocades >= 2)
                {
                    _fletxesScrollEndarrere.transform.parent.parent.gameObject.SetActive(false);
                    SubmitButton.gameObject.SetActive(true);
                }
            }

            _selectedFletxaAjuda = -1;
            _actualFletxa = null;
            _actualFletxaNum = -1;
            _fletxaDinsTrenNum = -1;

            _isDragAllowed = true;
        }

        /// <summary>
        /// Hyperstep 0 checks the two placement records in either order, and hyperstep 1 checks the
        /// typed number.
        /// </summary>
        private bool IsInputOk()
        {
            if(CurrentHyperStep == 0)
            {
                if (_statements[CurrentStatement]._suma)
                {
                    // For 27 + 5 this needs a length-3 arrow at slot 7 and a length-2 arrow at
                    // slot 10.
                    if(_alumnResultFletxa1Num == _pas10 && _alumnResultFletxa1Pos == (_statements[CurrentStatement]._numero%10) && _alumnResultFletxa2Num == _pasResta && _alumnResultFletxa2Pos == 10)
                    {
                        return true;
                    }else if(_alumnResultFletxa2Num == _pas10 && _alumnResultFletxa2Pos == (_statements[CurrentStatement]._numero%10) && _alumnResultFletxa1Num == _pasResta && _alumnResultFletxa1Pos == 10)
                    {
                        return true;
                    }
                }else
                {
                    // For 43 - 5 this needs a length-3 arrow at slot 10 and a length-2 arrow whose
                    // left end plus length is 10, so slot 8.
                    if(_alumnResultFletxa1Num == _pas10 && _alumnResultFletxa1Pos == 10 && _alumnResultFletxa2Num == _pasResta && (_alumnResultFletxa2Pos+(_alumnResultFletxa2Num)) == 10)
                    {
                        return true;
                    }
                    else if(_alumnResultFletxa2Num == _pas10 && _alumnResultFletxa2Pos == 10 && _alumnResultFletxa1Num == _pasResta && (_alumnResultFletxa1Pos+(_alumnResultFletxa1Num)) == 10)
                    {
                        return true;
                    }
                }
            }else
            {
                if (_statements[CurrentStatement]._suma)
                {
                    _resultOK = _statements[CurrentStatement]._numero + _statements[CurrentStatement]._salt;
                }else
                {
                    _resultOK = _statements[CurrentStatement]._numero - _statements[CurrentStatement]._salt;
                }

                // Compares against the first TextMeshProUGUI under the final sign, not against the
                // input field.
                return _resultOK.ToString() == _cartellFinal.transform.GetComponentInChildren<TextMeshProUGUI>().text;
            }

            return false;

        }

        /// <summary>
        /// Maps a local track position to a slot index from 0 to 20. It returns -1 if y is outside
        /// [-160, 0], if x is within 26 of no slot centre, or if the arrow would run past slot 20.
        /// </summary>
        private int FindGoalPosition (Vector3 positionCartell, int numCartell)
        {
            _trobat = false;
            _auxPosition = 0;
            _comptador = 0;

            if(positionCartell.y > 0 || positionCartell.y < -160)
            {
                return -1;
            }else
            {
                _auxPosition = -521.5f;

                while (!_trobat && _auxPosition <= 521.5)
                {
                    // Bounds are strict, so an x exactly 26 from a centre, halfway between two
                    // slots, matches neither.
                    if (_auxPosition-26 < positionCartell.x && _auxPosition+26 > positionCartell.x)
                    {
                        _trobat = true;
                    }else
                    {
                        _comptador+=1;
                        _auxPosition=-521.5f+(_comptador*52);
                    }
                }

                if(!_trobat)
                {
                    return -1;
                }else if((_comptador+numCartell) > 20)
                {
                    return -1;
                }else
                {
                    return _comptador;
                }
            }
        }

        /// <summary>
        /// Evaluates the answer with the UI locked. A wrong typed answer shows red for 2 seconds
        /// and is then replaced by the correct result in green before the base class records the
        /// result.
        /// </summary>
        private IEnumerator ManageResult()
        {
            LockUI();
            _isReady = false;
            LastResult = IsInputOk();
            if (!LastResult && CurrentHyperStep == 1)
            {
                _inputField.AttachedText.color = Color.red;
                yield return new WaitForSeconds(2f);
                _inputField.AttachedText.text = _resultOK.ToString();
                _inputField.AttachedText.color = Color.green;
            }
            UnLockUI();
            // Base submit logic receives the result through LastResult, set above.
            base.OnSubmitButtonClick();
            // Keeps _isReady false for 3 seconds so the feedback colour stays visible and submit
            // stays blocked.
            yield return new WaitForSeconds(3f);
            _inputField.AttachedText.color = Color.black;

            _isReady = true;
        }

        /// <summary>
        /// _numero is the starting value, _salt the amount added or subtracted, and _suma selects
        /// addition over subtraction. _salt must be at least 1, because child _salt-1 is used.
        /// </summary>
        [System.Serializable] private struct statement
        {
            public int _numero;
            public int _salt;
            public bool _suma;
        }

        [System.Serializable] private struct HyperstepContent
        {
            public string _text;
        }
    }
}
