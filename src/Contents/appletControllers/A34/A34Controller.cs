/*
 * Runs a number-line exercise in which the player drags numbered cards onto a horizontal train
 * track that has either 0 to 100 or 0 to 50 slots. LoadStatement picks the train prefab for the
 * pack and statement, lays out the cards, scrolls the track, then plays the train animation. While
 * it plays, animation events switch off card dragging and track scrolling. Card drops are snapped
 * to the nearest slot by FindGoalPosition and recorded in _numerosCartellsSolucio, which both
 * submit checking and the three help steps compare against the statement's target numbers. On the
 * first statement a scripted drag animation runs as a tutorial, and it blocks player input until
 * it ends.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Contents.Tools;
using UnityEngine.Events;
using static Definitions.General;

namespace Contents.AppletControllers.A34
{
    public class A34Controller : Core.Contents.Applet
    {
        /// <summary>
        /// Submit control; ConsultaSubmitButton shows it only once every target card sits in a
        /// slot.
        /// </summary>
        [SerializeField]
        private GameObject _entrega;

        /// <summary>
        /// Card slots in scene order; card N (1-based ID from the drag callbacks) is element N-1
        /// and must end up at slot _numerosCartells[N-1].
        /// </summary>
        [SerializeField]
        private CartellObjects[]            _cartells;
        /// <summary>
        /// Parent for cards off the track; cards are reparented here to return them to their start
        /// position.
        /// </summary>
        [SerializeField]
        private GameObject                  _parentCartellsFora;
        [SerializeField]
        private Sprite _cartellAjuda1;
        [SerializeField]
        private Sprite _cartellAjuda3;
        [SerializeField]
        private GameObject _cartellBrillo;
        /// <summary>
        /// Four train setups indexed as 0 = 50-slot, 1 = 100-slot, 2 = 50-slot ball train, 3 =
        /// 100-slot ball train (see LoadStatement).
        /// </summary>
        [SerializeField]
        private TrainType[]                 _trains;
        [SerializeField]
        private AudioClip _soTren;



        [SerializeField]
        private PackInfo[]                  _packInfo;
        private GameObject                  _activeTrain;

        /// <summary>
        /// One entry per statement, indexed by CurrentStatement.
        /// </summary>
        [SerializeField]
        private statement[] _statements;

        /// <summary>
        /// Blocks submit while the train animation or result handling is running.
        /// </summary>
        private bool _isReady;
        private bool _firstTimeTutorial = true;

        /// <summary>
        /// 1-based ID of the card being dragged, or -1 when none is held.
        /// </summary>
        int _actualCartell;
        /// <summary>
        /// Slot index each card was dropped on, with -1 meaning not placed; indexed like _cartells
        /// and sized to the statement's card count.
        /// </summary>
        int[] _numerosCartellsSolucio;

        Vector2 _result;

        bool _esAjuda1 = false;
        bool _esAjuda2 = false;
        bool _esAjuda3 = false;
        /// <summary>
        /// Set by Ajuda2ColocarCollaretICartells to one past the index of the card last revealed by
        /// help step 2, so each call moves on to later cards.
        /// </summary>
        int _esAjuda2NumeroCartell = 0;

        private TrainType _currentTrain;

        private IEnumerator _audioCoroutine;

        /// <summary>
        /// The card start positions must be recorded before LoadStatement, because LoadStatement
        /// moves every card back to them.
        /// </summary>
        private void Start()
        {
            OnInit();
            _isReady = true;
            UnityEngine.Cursor.visible = true;
            _smartDragAnimation.OnAnimationStart += DragAnimationStarted;
            _smartDragAnimation.OnAnimationIsCompleted += DragAnimationEnded;
            for (int i = 0; i < _cartells.Length; i++)
            {
                _cartells[i].Position = _cartells[i].Cartell.transform.position;
            }
            LoadStatement();
            // The animation callbacks are wired only on the train chosen for the first statement.
            _currentTrain._trainAnimationController.Init(TrainAnimationStart, TrainAnimationEnd);
            _currentTrain._trainAnimationController.AddTrainAnimationEvents(_currentTrain._trainAnimation.clip);
        }

        /// <summary>
        /// Resets all per-statement state, picks and positions the train, then starts the train
        /// animation that unlocks the UI when it ends.
        /// </summary>
        protected override void LoadStatement()
        {
            base.LoadStatement();
            // On the first call _currentTrain is still the default struct with null fields, so
            // only a train that was really active is hidden.
            if (_currentTrain._trainComposition != null)
                _currentTrain._trainComposition.SetActive(false);
            // Example: a ball-train pack with a 100-slot statement selects _trains[3], and a
            // normal pack with a 50-slot statement selects _trains[0].
            _currentTrain = _packInfo[CurrentPack]._ballTrain ? _trains[_statements[CurrentStatement]._mida100 ? 3 : 2] :
                _trains[_statements[CurrentStatement]._mida100 ? 1 : 0];
            _currentTrain._trainComposition.SetActive(true);
            for (int i = 0; i < _cartells.Length; i++)
            {
                _cartells[i].Draggable.enabled = true;
            }
            _isDragAllowed = true;
            _actualCartell = -1;
            StatementTextComponent.Translator.SetImmediate("S123", null);
            _entrega.SetActive(false);
            _esAjuda1 = false;
            _esAjuda2 = false;
            _esAjuda3 = false;
            LockUI();
            _esAjuda2NumeroCartell = 0;
            for (int i = 0; i < _cartells.Length; i++)
            {
                _cartells[i].Cartell.transform.SetParent(_parentCartellsFora.transform);
                _cartells[i].Cartell.transform.position = _cartells[i].Position;
            }
            // Card texts and visibility are only refreshed for statements with 2 or 4 cards; any
            // other count leaves the cards as the previous statement set them.
            if (_statements[CurrentStatement]._numerosCartells.Length == 4 || _statements[CurrentStatement]._numerosCartells.Length == 2)
            {

                for (int i = 0; i < _cartells.Length; i++)
                {
                    if ( i <= _statements[CurrentStatement]._numerosCartells.Length-1)
                    {
                        _cartells[i].StatementText.text = _statements[CurrentStatement]._numerosCartells[i].ToString();
                        _cartells[i].Cartell.SetActive(true);
                    }
                    else
                    {
                        _cartells[i].Cartell.SetActive(false);
                    }
                }
                
            }
            if (_statements[CurrentStatement]._mida100)
            {
                _currentTrain._postReferenceText.text = _statements[CurrentStatement]._numeroReferencia.ToString();
                // Slot n sits at local x = -3080 + n*61.9 on the 100-slot track and at -1530 +
                // n*61.8 on the 50-slot one; e.g. reference 50 on the 100-slot track gives x = 15.
                _currentTrain._postReference.transform.localPosition = new Vector3(-3080 + (_statements[CurrentStatement]._numeroReferencia * 61.9f), 15, 0f);
                // Scroll is linear in _fragmentVisible; e.g. 40 on the 100-slot track gives
                // 40*0.0115 + 0.055 = 0.515.
                _currentTrain._scrollRect.horizontalNormalizedPosition = (_statements[CurrentStatement]._fragmentVisible * 0.0115f) + 0.055f;
            }
            else
            {
                _currentTrain._postReferenceText.text = _statements[CurrentStatement]._numeroReferencia.ToString();
                _currentTrain._postReference.transform.localPosition = new Vector3(-1530 + (_statements[CurrentStatement]._numeroReferencia * 61.8f), 15, 0f);
                _currentTrain._scrollRect.horizontalNormalizedPosition = (_statements[CurrentStatement]._fragmentVisible * 0.02725f) + 0.13f;
            }
            _currentTrain._postReferenceText.text = _statements[CurrentStatement]._numeroReferencia.ToString();

            // Removes the help markers that HelpAction created under _parent for the previous
            // statement.
            foreach (Transform child in _currentTrain._parent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            // All entries start at -1 so that ConsultaSubmitButton keeps submit hidden until every
            // card is dropped.
            _numerosCartellsSolucio = new int[_statements[CurrentStatement]._numerosCartells.Length];
            for (int i = 0; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
            {
                _numerosCartellsSolucio[i] = -1;
            }
            for (int i = 0; i < _cartells.Length; i++)
            {
                _cartells[i].CartellTapar.SetActive(false);

            }
            _cartellBrillo.SetActive(false);
            // Tutorial: animates a drag of the demo object to the slot of the first card's target
            // number, using the same slot formula as the drop code.
            if (IsFirstStatement)
            {
                int numeroCartell = _statements[CurrentStatement]._numerosCartells[0];
                _targetDragPosition.transform.SetParent(_currentTrain._train.transform.parent.transform);
                Vector3 position = _statements[CurrentStatement]._mida100 ? new Vector3(-3080 + numeroCartell * 61.9f, 15, 0f) : new Vector3(-1530 + numeroCartell * 61.8f, 15, 0f);
                _targetDragPosition.transform.localPosition = position;
                _smartDragAnimation.StartAnimation(_targetGameObjectToDrag, _targetDragPosition, false);
            }
            // The UI stays locked from LockUI above until this coroutine ends.
            StartCoroutine(MoveTrainAnimation());
        }

        /// <summary>
        /// Called by the train animation event at time 0; during the tutorial, DragAnimationStarted
        /// has already disabled input, so nothing is changed here.
        /// </summary>
        private void TrainAnimationStart()
        {
            if (!_inTutorial)
            {
                for (int i = 0; i < _cartells.Length; i++)
                {
                    _cartells[i].Draggable.enabled = false;
                }
                _currentTrain._scrollRect.enabled = false;
            }
        }

        private void TrainAnimationEnd()
        {
            if (!_inTutorial)
            {
                for (int i = 0; i < _cartells.Length; i++)
                {
                    _cartells[i].Draggable.enabled = true;
                }
                _currentTrain._scrollRect.enabled = true;
            }
        }

        /// <summary>
        /// The tutorial drag takes over input; _inTutorial also makes OnCartellDeselected ignore
        /// drops and the train callbacks leave input alone.
        /// </summary>
        private void DragAnimationStarted()
        {
            _inTutorial = true;
            for (int i = 0; i < _cartells.Length; i++)
            {
                _cartells[i].Draggable.enabled = false;
            }
            _currentTrain._scrollRect.enabled = false;
            _dragStartEvent.Invoke(0);
        }

        private void DragAnimationEnded()
        {
            _inTutorial = false;
            for (int i = 0; i < _cartells.Length; i++)
            {
                _cartells[i].Draggable.enabled = true;
            }
            _currentTrain._scrollRect.enabled = true;
            _dragEndEvent.Invoke(0);
        }

        /// <summary>
        /// The 3-second wait stands for the train clip's length, after which the sound stops and
        /// input is unlocked.
        /// </summary>
        private IEnumerator MoveTrainAnimation()
        {
            _isReady = false;
            if (SoundManager.Instance != null && _soTren != null)
                SoundManager.Instance.PlayMusic(_soTren, false, 1f, true, false, SoundManager.MusicTypes.Background);
            _currentTrain._trainAnimation.Play();
            yield return new WaitForSeconds(3.0f);
            if (SoundManager.Instance != null && _soTren != null)
                SoundManager.Instance.StopMusic(SoundManager.MusicTypes.Background);
            _isReady = true;
            UnLockUI();
        }
        /// <summary>
        /// Lets only one card be held at a time; cleared on select and set again on deselect or
        /// after help.
        /// </summary>
        bool _isDragAllowed = true;
        /// <summary>
        /// cartellID is 1-based. The card is moved under the off-track parent so that it is no
        /// longer a child of the scrolling track while it is dragged.
        /// </summary>
        public void OnCartellSelected(int cartellID)
        {
            if (!_isDragAllowed)
            {
                return;
            }
            _isDragAllowed = false;
            if (_cartellBrillo.activeSelf)
            {
                _cartellBrillo.SetActive(false);
            }
            _actualCartell = cartellID;
            _cartells[_actualCartell - 1].Cartell.transform.SetParent(_parentCartellsFora.transform);
            LockUI();
        }

        /// <summary>
        /// Drop handler: a card released inside the track's world area is snapped to a slot and
        /// recorded, and a card released outside it goes back to its start and is unrecorded.
        /// </summary>
        public void OnCartellDeselected()
        {
            if (_actualCartell < 0 || _inTutorial) return;
            if (_statements[CurrentStatement]._mida100)
            {
                // World-space window of the visible track: y from -1.5 to 0.3 and x between -5.3
                // and 5.6.
                if (_cartells[_actualCartell - 1].Cartell.transform.position.y >= -1.5 && _cartells[_actualCartell - 1].Cartell.transform.position.y <= 0.3 
                    && _cartells[_actualCartell - 1].Cartell.transform.position.x > -5.3 && _cartells[_actualCartell - 1].Cartell.transform.position.x < 5.6)
                {
                    _cartells[_actualCartell - 1].Cartell.transform.SetParent(_currentTrain._train.transform.parent.transform);
                    // The card is reparented before its local position is read, so
                    // FindGoalPosition gets coordinates in slot space.
                    int posicioCartell = FindGoalPosition(_cartells[_actualCartell - 1].Cartell.transform.localPosition);
                    if (posicioCartell != -1)
                    {
                        _cartells[_actualCartell - 1].Cartell.transform.localPosition = new Vector3(-3080 + posicioCartell * 61.9f, 15, 0f);
                        // Records the slot index, not the card number; IsInputOk compares it with
                        // the card's target number.
                        _numerosCartellsSolucio[_actualCartell - 1] = posicioCartell;
                        if (_esAjuda2)
                        {
                            // When help step 2 is active, each drop reveals and highlights the
                            // next card that is still wrong.
                            Ajuda2ColocarCollaretICartells();
                        }
                    }
                    else
                    {
                        _cartells[_actualCartell - 1].Cartell.transform.SetParent(_parentCartellsFora.transform);
                        _cartells[_actualCartell - 1].Cartell.transform.position = _cartells[_actualCartell - 1].Position;
                        _numerosCartellsSolucio[_actualCartell - 1] = -1;
                    }
                }
                else
                {
                    _cartells[_actualCartell - 1].Cartell.transform.SetParent(_parentCartellsFora.transform);
                    _cartells[_actualCartell - 1].Cartell.transform.position = _cartells[_actualCartell - 1].Position;
                    _numerosCartellsSolucio[_actualCartell - 1] = -1;
                }

            }
            else
            {
                // Same logic as the 100-slot branch, using the 50-slot spacing.
                if (_cartells[_actualCartell - 1].Cartell.transform.position.y >= -1.5 && _cartells[_actualCartell - 1].Cartell.transform.position.y <= 0.3 
                    && _cartells[_actualCartell - 1].Cartell.transform.position.x > -5.3 && _cartells[_actualCartell - 1].Cartell.transform.position.x < 5.6)
                {
                    _cartells[_actualCartell - 1].Cartell.transform.SetParent(_currentTrain._train.transform.parent.transform);
                    int posicioCartell = FindGoalPosition(_cartells[_actualCartell - 1].Cartell.transform.localPosition);
                    if (posicioCartell != -1)
                    {
                        _cartells[_actualCartell - 1].Cartell.transform.localPosition = new Vector3(-1530 + posicioCartell * 61.8f, 15, 0f);
                        _numerosCartellsSolucio[_actualCartell - 1] = posicioCartell;
                        if (_esAjuda2)
                        {
                            Ajuda2ColocarCollaretICartells();
                        }
                    }
                    else
                    {
                        _cartells[_actualCartell - 1].Cartell.transform.SetParent(_parentCartellsFora.transform);
                        _cartells[_actualCartell - 1].Cartell.transform.position = _cartells[_actualCartell - 1].Position;
                        _numerosCartellsSolucio[_actualCartell - 1] = -1;
                    }
                }
                else
                {
                    _cartells[_actualCartell - 1].Cartell.transform.SetParent(_parentCartellsFora.transform);
                    _cartells[_actualCartell - 1].Cartell.transform.position = _cartells[_actualCartell - 1].Position;
                    _numerosCartellsSolucio[_actualCartell - 1] = -1;
                }
            }
            _actualCartell = -1;
            ConsultaSubmitButton();
            UnLockUI();
            _isDragAllowed = true;
        }

        /// <summary>
        /// Submit is enabled only if no target card still holds -1; for 0 cards it stays enabled.
        /// </summary>
        void ConsultaSubmitButton()
        {
            bool canSubmit = true;
            for (int i = 0; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
            {
                if (canSubmit)
                {
                    if (_numerosCartellsSolucio[i] == -1)
                    {
                        canSubmit = false;
                    }
                }
            }
            _entrega.SetActive(canSubmit);
        }

        /// <summary>
        /// Returns the slot index whose centre lies within half a spacing of the x coordinate, or
        /// -1 past the last slot. Slots are 0 to 100 on the long track and 0 to 50 on the short
        /// one.
        /// </summary>
        int FindGoalPosition(Vector3 positionCartell)
        {
            bool found = false;
            float currentGoalPositionX;
            int i = 0;
            if (_statements[CurrentStatement]._mida100)
            {
                currentGoalPositionX = -3080;
                // Linear scan from slot 0; e.g. x = 100 on the 100-slot track reaches slot 51,
                // whose centre is at 77.9, 22.1 away and within 30.95.
                while (!found && currentGoalPositionX <= 3130)
                {
                    if (currentGoalPositionX - 30.95f < positionCartell.x && currentGoalPositionX + 30.95f > positionCartell.x)
                    {
                        found = true;
                    }
                    else
                    {
                        i++;
                        currentGoalPositionX = -3080 + i * 61.9f;
                    }
                }
            }
            else
            {
                currentGoalPositionX = -1530;
                while (!found && currentGoalPositionX <= 1600)
                {
                    if (currentGoalPositionX - 30.9f < positionCartell.x && currentGoalPositionX + 30.9f > positionCartell.x)
                    {
                        found = true;
                    }
                    else
                    {
                        i++;
                        currentGoalPositionX = -1530 + i * 61.8f;
                    }
                }
            }

            if (!found)
            {
                return -1;
            }
            else
            {
                return i;
            }
        }

        /// <summary>
        /// IsInputOk also sends wrong cards back; after a wrong answer dragging stays off until
        /// HelpAction turns it on again.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            if (!_isReady || CurrentState == State.completed) return;
            bool result = IsInputOk();
            if (!result)
            {
                for (int i = 0; i < _cartells.Length; i++)
                {
                    _cartells[i].Draggable.enabled = false;
                }
                _isDragAllowed = false;
            }
            StartCoroutine(ResultAnimation(result));
        }

        /// <summary>
        /// Hands the result to the base applet flow; this runs synchronously, and the yield only
        /// makes it a coroutine.
        /// </summary>
        private IEnumerator ResultAnimation(bool result)
        {
            _isReady = false;
            LastResult = result;
            base.OnSubmitButtonClick();
            _isReady = true;

            yield return null;
        }

        /// <summary>
        /// Returns whether each card sits on the slot of its own target number; each wrong card is
        /// reset to -1 and moved back to its start as a side effect.
        /// </summary>
        private bool IsInputOk()
        {
            bool isCompleted = true;
            
            for (int i = 0; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
            {
                if (_numerosCartellsSolucio[i] != _statements[CurrentStatement]._numerosCartells[i])
                {
                    _numerosCartellsSolucio[i] = -1;
                    _cartells[i].Cartell.transform.SetParent(_parentCartellsFora.transform);
                    _cartells[i].Cartell.transform.position = _cartells[i].Position;
                    isCompleted = false;
                }
            }
            return isCompleted;
        }

        /// <summary>
        /// Applies help step CurrentStep (1 to 3) on top of the current card placement, then
        /// re-enables dragging and re-checks submit.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            base.HelpAction(calledByHelper);

            // Help can arrive during the tutorial drag, so tutorial mode is left and its UI lock
            // is released first.
            if (_inTutorial)
            {
                UnLockUI();
                _inTutorial = false;
            }

            LockUI();
            _actualCartell = -1;
            // Step 1 returns misplaced cards and adds tens markers along the track.
            if (CurrentStep == 1)
            {
                
                for (int i = 0; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
                {
                    if (_numerosCartellsSolucio[i] != _statements[CurrentStatement]._numerosCartells[i])
                    {
                        _cartells[i].Cartell.transform.SetParent(_parentCartellsFora.transform);
                        _cartells[i].Cartell.transform.position = _cartells[i].Position;
                    }
                }

                if (_statements[CurrentStatement]._mida100)
                {
                    // 619 is ten slot spacings, so marker i sits on slot i*10 and is labelled
                    // i*10: 10 to 90 here, and 10 to 40 on the 50-slot track.
                    for (int i = 1; i < 10; i++)
                    {
                        GameObject marker = new GameObject();
                        Image image = marker.AddComponent<Image>();
                        image.sprite = _cartellAjuda1;
                        marker.GetComponent<RectTransform>().SetParent(_currentTrain._parent.transform);
                        marker.transform.localScale = new Vector3(1, 1, 1);
                        marker.transform.localPosition = new Vector3(-3080 + i * 619, -70f, 1f);
                        GameObject gameObjectText = new GameObject();
                        gameObjectText.transform.SetParent(marker.transform);
                        gameObjectText.transform.localScale = new Vector3(1, 1, 1);
                        gameObjectText.transform.localPosition = new Vector3(0f, -20f, 0f);
                        TextMeshProUGUI label = gameObjectText.AddComponent<TextMeshProUGUI>();
                        label.text = (i * 10).ToString();
                        label.fontSize = 50f;
                        label.color = new UnityEngine.Color(0, 0, 0);
                        label.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
                        label.alignment = TextAlignmentOptions.Center;
                        marker.SetActive(true);
                    }
                }
                else
                {
                    for (int i = 1; i < 5; i++)
                    {
                        GameObject marker = new GameObject();
                        marker.AddComponent<Image>().sprite = _cartellAjuda1;
                        marker.GetComponent<RectTransform>().SetParent(_currentTrain._parent.transform);
                        marker.transform.localScale = new Vector3(1, 1, 1);
                        marker.transform.localPosition = new Vector3(-1530 + i * 618, -70f, 1f);
                        GameObject gameObjectText = new GameObject();
                        gameObjectText.transform.SetParent(marker.transform);
                        gameObjectText.transform.localScale = new Vector3(1, 1, 1);
                        gameObjectText.transform.localPosition = new Vector3(0f, -20f, 0f);
                        TextMeshProUGUI label = gameObjectText.AddComponent<TextMeshProUGUI>();
                        label.text = (i * 10).ToString();
                        label.fontSize = 50f;
                        label.color = new UnityEngine.Color(0, 0, 0);
                        label.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
                        label.alignment = TextAlignmentOptions.Center;
                        marker.SetActive(true);
                    }
                }
                _esAjuda1 = true;
            }
            else if (CurrentStep == 2)
            {
                // Step 2 covers each misplaced card and then uncovers them one at a time through
                // Ajuda2ColocarCollaretICartells.
                StatementTextComponent.Translator.SetImmediate("S124", null);
                for (int i = 0; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
                {
                    if (_numerosCartellsSolucio[i] != _statements[CurrentStatement]._numerosCartells[i])
                    {
                        _cartells[i].Cartell.transform.SetParent(_parentCartellsFora.transform);
                        _cartells[i].Cartell.transform.position = _cartells[i].Position;
                        // Moved to last sibling so that the cover is drawn above the card.
                        _cartells[i].CartellTapar.transform.SetAsLastSibling();
                        _cartells[i].CartellTapar.SetActive(true);
                    }
                }
                _esAjuda2 = true;
                Ajuda2ColocarCollaretICartells();
            }
            else if (CurrentStep == 3)
            {
                // Step 3 marks, for each card, a random neighbour of its target (target minus or
                // plus 1) with a labelled marker, without placing the answer itself.
                StatementTextComponent.Translator.SetImmediate("S125", null);

                for (int i = 0; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
                {
                    if (_numerosCartellsSolucio[i] != _statements[CurrentStatement]._numerosCartells[i])
                    {
                        _cartells[i].Cartell.transform.SetParent(_parentCartellsFora.transform);
                        _cartells[i].Cartell.transform.position = _cartells[i].Position;
                    }
                }
                if (_statements[CurrentStatement]._mida100)
                {
                    for (int i = 0; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
                    {
                        int numeroAux = 0;
                        if (Random.value > 0.5)
                        {
                            numeroAux = _statements[CurrentStatement]._numerosCartells[i] - 1;
                        }
                        else
                        {
                            numeroAux = _statements[CurrentStatement]._numerosCartells[i] + 1;
                        }
                        // On the 100-slot track a neighbour of -1 is moved to 1 and one of 101 to
                        // 99, so the marker stays on the track.
                        if(numeroAux == -1)
                        {
                            numeroAux = 1;
                        }
                        if (_statements[CurrentStatement]._mida100)
                        {                         
                            if (numeroAux == 101)
                            {
                                numeroAux = 99;
                            }
                        }
                        else
                        {                          
                            if (numeroAux == 51)
                            {
                                numeroAux = 49;
                            }
                        }
                        GameObject marker = new GameObject();
                        Image image = marker.AddComponent<Image>();
                        image.sprite = _cartellAjuda3;
                        marker.GetComponent<RectTransform>().SetParent(_currentTrain._parent.transform);
                        marker.transform.localScale = new Vector3(1, 1, 1);
                        marker.transform.localPosition = new Vector3(-3080 + numeroAux * 61.9f, -70f, 1f);
                        GameObject gameObjectText = new GameObject();
                        gameObjectText.transform.SetParent(marker.transform);
                        gameObjectText.transform.localScale = new Vector3(1, 1, 1);
                        gameObjectText.transform.localPosition = new Vector3(0f, -20f, 0f);
                        TextMeshProUGUI label = gameObjectText.AddComponent<TextMeshProUGUI>();
                        label.text = numeroAux.ToString();
                        label.fontSize = 50f;
                        label.color = new UnityEngine.Color(0, 0, 0);
                        label.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
                        label.alignment = TextAlignmentOptions.Center;
                        marker.SetActive(true);
                    }
                }
                else
                {
                    for (int i = 0; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
                    {
                        int numeroAux;
                        if (Random.value > 0.5)
                        {
                            numeroAux = _statements[CurrentStatement]._numerosCartells[i] - 1;
                        }
                        else
                        {
                            numeroAux = _statements[CurrentStatement]._numerosCartells[i] + 1;
                        }
                        GameObject marker = new GameObject();
                        Image image = marker.AddComponent<Image>();
                        image.sprite = _cartellAjuda3;
                        marker.GetComponent<RectTransform>().SetParent(_currentTrain._parent.transform);
                        marker.transform.localScale = new Vector3(1, 1, 1);
                        marker.transform.localPosition = new Vector3(-1530 + numeroAux * 61.8f, -70f, 1f);
                        GameObject gameObjectText = new GameObject();
                        gameObjectText.transform.SetParent(marker.transform);
                        gameObjectText.transform.localScale = new Vector3(1, 1, 1);
                        gameObjectText.transform.localPosition = new Vector3(0f, -20f, 0f);
                        TextMeshProUGUI label = gameObjectText.AddComponent<TextMeshProUGUI>();
                        label.text = numeroAux.ToString();
                        label.fontSize = 50f;
                        label.color = new UnityEngine.Color(0, 0, 0);
                        label.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 50);
                        label.alignment = TextAlignmentOptions.Center;
                        marker.SetActive(true);
                    }
                }
                _esAjuda3 = true;
            }

            for (int i = 0; i < _cartells.Length; i++)
            {
                _cartells[i].Draggable.enabled = true;
            }
            _isDragAllowed = true;
            ConsultaSubmitButton();
            UnLockUI();
        }

        /// <summary>
        /// Finds the first card at or after _esAjuda2NumeroCartell whose slot is wrong, uncovers
        /// it, puts the highlight at its start position and scrolls the track near its target.
        /// Returns with no change when no such card is left.
        /// </summary>
        void Ajuda2ColocarCollaretICartells()
        {
            bool trobat = false;
            for (int i = _esAjuda2NumeroCartell; i < _statements[CurrentStatement]._numerosCartells.Length; i++)
            {
                if (_numerosCartellsSolucio[i] != _statements[CurrentStatement]._numerosCartells[i] && !trobat)
                {
                    _esAjuda2NumeroCartell = i + 1;
                    trobat = true;
                }                
            }
            if (!trobat)
            {
                return;
            }
            int numeroPerFer1 = _statements[CurrentStatement]._numerosCartells[_esAjuda2NumeroCartell - 1];
            int numeroFinal;
            // numeroFinal is the ten below the target, e.g. 37 gives 30; an exact multiple of ten
            // goes one ten lower, e.g. 40 gives 30.
            if (numeroPerFer1 % 10 == 0)
            {
                numeroFinal = numeroPerFer1 / 10 * 10 - 10;
            }
            else
            {
                numeroFinal = numeroPerFer1 / 10 * 10;
            }
            _cartells[_esAjuda2NumeroCartell - 1].CartellTapar.SetActive(false);
            _cartellBrillo.transform.position = _cartells[_esAjuda2NumeroCartell - 1].Position;
            _cartellBrillo.SetActive(true);
            if (_statements[CurrentStatement]._mida100)
            {
                // Same scroll scale as LoadStatement with a smaller offset; e.g. numeroFinal 30
                // gives 30*0.0115 + 0.03 = 0.375.
                _currentTrain._scrollRect.horizontalNormalizedPosition = (numeroFinal * 0.0115f) + 0.03f;
            }
            else
            {
                _currentTrain._scrollRect.horizontalNormalizedPosition = (numeroFinal * 0.02725f) + 0.065f;
            }

        }

        [System.Serializable]
        public struct CartellObjects
        {
            [SerializeField]
            private GameObject _cartell;
            public GameObject Cartell => _cartell;

            [SerializeField]
            private GameObject _cartellTapar;
            public GameObject CartellTapar => _cartellTapar;

            [SerializeField]
            private DraggableGameObject _draggable;
            public DraggableGameObject Draggable => _draggable;

            /// <summary>
            /// Start position captured in Start and used whenever the card is sent back.
            /// </summary>
            [SerializeField]
            private Vector3 _position;
            public Vector3 Position { get => _position; set => _position = value; }

            [SerializeField]
            private TextMeshProUGUI _statementText;
            public TextMeshProUGUI StatementText => _statementText;
        }
        [System.Serializable]
        private struct PackInfo
        {
            /// <summary>
            /// Selects the ball-train variants, indexes 2 and 3 of _trains.
            /// </summary>
            public bool _ballTrain;
        }
        [System.Serializable]
        private struct TrainType
        {
            /// <summary>
            /// _parent holds the help markers created at runtime, which LoadStatement destroys.
            /// </summary>
            public GameObject                   _trainComposition;
            public GameObject                   _train;
            public GameObject                   _postReference;
            public TextMeshProUGUI              _postReferenceText;
            public ScrollRect                   _scrollRect;
            public Animation                    _trainAnimation;
            public A34TrainAnimationController  _trainAnimationController;
            public GameObject                   _parent;
        }

        [System.Serializable]
        private struct statement
        {
            /// <summary>
            /// Target slot for each card, in card order; the length also sets how many cards take
            /// part.
            /// </summary>
            public int[]    _numerosCartells;
            /// <summary>
            /// Drives the initial horizontal scroll of the track.
            /// </summary>
            public int      _fragmentVisible;
            public int      _numeroReferencia;
            /// <summary>
            /// True for the 0 to 100 track, false for the 0 to 50 track.
            /// </summary>
            public bool _mida100;
        }

        [SerializeField]
        private SmartDraggAnimationController _smartDragAnimation;
        [SerializeField]
        private GameObject _targetGameObjectToDrag;
        [SerializeField]
        private GameObject _targetDragPosition;
        private Vector3 _originDragPosition;
        [SerializeField]
        private DragEvent _dragStartEvent;
        [SerializeField]
        private DragEvent _dragEndEvent;


        [System.Serializable]
        public class DragEvent : UnityEvent<int> { }

        /// <summary>
        /// True while the scripted tutorial drag is running.
        /// </summary>
        private bool _inTutorial;
    }
}
