/*
 * Runs a counting activity in two modes chosen by CurrentPack. Outside pack 2 the player taps ants
 * from _antsOut, and the number tapped must equal the statement's _numCadires. In pack 2 the
 * player drags _gots onto a tray, and the number of them below _verticalBound must equal
 * _numCadires. LoadStatement hides what the previous statement showed and activates the current
 * one's objects, and ShowOutside switches to the selection scene. OnSubmitButtonClick runs a
 * coroutine that checks the input, animates the result one item at a time, then either restores
 * the selection scene for another try or unlocks the UI. _pressed, _numAntsSelected, _numGots,
 * _selectedGlass and _taula carry the state shared across these calls.
 */
using Core.Contents;
using MyBox;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Definitions;
using Contents.Tools;
using static Definitions.General;

namespace Contents.AppletControllers.A7
{

    public class A7Controller : Applet
    {

        /// <summary>
        /// Per-statement counts, indexed by CurrentStatement. _numCadires is the target the
        /// player's count must equal, _numComensals is how many _antsOut and _chairs-side ants are
        /// shown outside pack 2, and _numGots is how many _gots are activated in pack 2.
        /// </summary>
        [System.Serializable]
        private struct Statement
        {
            public int _numCadires;
            public int _numComensals;
            public int _numGots;
        }

        [Header("Activity Atributes")]
        [SerializeField] private Statement[] _statement;

        [SerializeField] private GameObject _inside;
        [SerializeField] private GameObject _insideGots;
        [SerializeField] private GameObject _outside;
        

        [SerializeField] private GameObject _shelvesScene;

        /// <summary>
        /// _gots, _gotsProDraggable, _goalPositions and _originPositions are paired by index: a
        /// drag event's object is looked up in _gots, and that index then selects the goal and
        /// origin positions.
        /// </summary>
        [SerializeField] private GameObject[] _gots;
        [SerializeField] private ProDraggable[] _gotsProDraggable;
        /// <summary>
        /// Shown at submit in index order, from 0 up to _numGots, so this array needs at least as
        /// many entries as there can be _gots below the bound.
        /// </summary>
        [SerializeField] private GameObject[] _gotsTaula;

        [SerializeField] private GameObject[] _antsOut;
        /// <summary>
        /// Seated ants are shown from index 0 up to the smaller of the selected count and
        /// _numCadires.
        /// </summary>
        [SerializeField] private GameObject[] _antsInSit;
        /// <summary>
        /// Standing ants stand for the extra selections beyond _numCadires, so this needs at least
        /// _numComensals - _numCadires entries.
        /// </summary>
        [SerializeField] private GameObject[] _antsInStand;
        [SerializeField] private GameObject[] _chairs;
        [SerializeField] private GameObject[] _chairsGots;
        [SerializeField] private GameObject[] _formigues;

        [SerializeField] private Transform[] _goalPositions;
        /// <summary>
        /// IsGoalPosition uses the tray's world position as a corner: a got counts as dropped on
        /// the goal only when it is both left of and below this point.
        /// </summary>
        [SerializeField] private RectTransform _safata;

        [SerializeField] private GameObject _arrowAnimation;
        [SerializeField] private GameObject _arrowAnimationP3;

        [SerializeField] private GameObject _helpPanel;
        [SerializeField] private GameObject _helpPanelGots;
        [SerializeField] private GameObject _tableScene;
        [SerializeField] private GameObject _tableSceneP3;

        [SerializeField] private Sprite _AntStand;
        [SerializeField] private Sprite _AntWalk;
        [SerializeField] private Sprite _gotCreu;
        [SerializeField] private Sprite _gotOk;

        [SerializeField] private GameObject _continueButton;
        [SerializeField] private GameObject _continueButtonP3;

        [SerializeField] private GameObject _button1_2outside;
        [SerializeField] private GameObject _button3outside;

        [SerializeField] private GameObject _help1_2_btn;

        [SerializeField] private GameObject _tutorial3;
        [SerializeField] private GameObject _tutorial1;

        [SerializeField] private GameObject _showHelpCans;

        /// <summary>
        /// IsInputCorrect counts a got as placed when its world y is below this transform's y.
        /// </summary>
        [SerializeField] private Transform _verticalBound;

        // Normal atributtes
        private bool _isReady;
        /// <summary>
        /// One flag per _antsOut entry, sized in Start; true while that ant is selected.
        /// </summary>
        private bool[] _pressed;
        private int _numAntsSelected;
        /// <summary>
        /// Index into _gots of the got being dragged, or -1 when none is held.
        /// </summary>
        private int _selectedGlass;
        /// <summary>
        /// Written only by IsInputCorrect in pack 2; zeroed on statement change, pack reset and
        /// GotsToOrigin.
        /// </summary>
        private int _numGots;
        private RectTransform _rectTransform;
        private Vector3 _lastAnchoredPosition;
        /// <summary>
        /// World positions of each got, captured once in Start and only in pack 2; a drop that
        /// misses the goal and every tray reset return gots here.
        /// </summary>
        private Vector3[] _originPositions;
        /// <summary>
        /// Help table instance created by HelpAction and destroyed by CloseHelp, LoadStatement and
        /// OnPackIsReset.
        /// </summary>
        private GameObject _taula;
        void Start()
        {
            // Base initialisation runs before any of this controller's state is set up.
            base.OnInit();

            _isReady = true;
            _numAntsSelected = 0;

            _pressed = new bool[_antsOut.Length];

            TutorialComponent.OnOpen += OnStartTutorial;
            TutorialComponent.OnClose += OnCloseTutorial;
            // The tutorial opens with composition 1 in pack 2 and 0 otherwise; OnStartTutorial
            // switches to the other one when the tutorial is actually opened.
            TutorialComponent.ChangeTutorialComposition((CurrentPack == 2) ? 1 : 0);
            // Origin positions are captured only here, so ResetGotsSafata and drop handling depend
            // on pack 2 having gone through Start.
            if(CurrentPack == 2)
            {
                _numGots = 0;
                _selectedGlass = -1;
                _originPositions = new Vector3[_gots.Length];
                SetOriginPositions();
            }
            _button1_2outside.SetActive(false);
            _button3outside.SetActive(false);

            // Pausing brings back both continue buttons whichever pack is active.
            OnPause += (isPaused) =>
            {
                if (isPaused)
                {
                    _continueButton.gameObject.SetActive(true);
                    _continueButtonP3.gameObject.SetActive(true);
                }
            };

            // Each got reports press and release; these handlers are removed again in OnDestroy.
            foreach (ProDraggable glass in _gotsProDraggable)
            {
                glass.OnPointerDownEvent += OnGlassSelected;
                glass.OnPointerUpEvent += OnBallDeselected;
            }
        }

        protected void OnStartTutorial()
        {
            TutorialComponent.ChangeTutorialComposition((CurrentPack == 2) ? 0 : 1);
        }

        protected void OnCloseTutorial()
        {
            // Acts only on the first statement: it loads the statement and starts the delayed
            // arrow hint. Closing the tutorial on later statements does nothing here.
            if (IsFirstStatement)
            {
                StartCoroutine(StartArrowAnimation());
                LoadStatement();
            }
        }


        public void OnGlassSelected(GameObject cup)
        {
            // Finds the pressed object in _gots by reference. Moving it, and then its parent, to
            // the last sibling makes it draw above the other gots while dragged.
            _selectedGlass = System.Array.FindIndex(_gots, (got) => got == cup);
            _gots[_selectedGlass].transform.SetAsLastSibling();
            _gots[_selectedGlass].transform.parent.SetAsLastSibling();

        }

        public void OnBallDeselected(GameObject cup)
        {
            // On release, a got inside the goal area snaps to its own goal position; any other
            // drop sends it back to where it started.
            if (IsGoalPosition())
            {
                PutBallOnGoal();
            }
            else
            {
                _gots[_selectedGlass].transform.position = _originPositions[_selectedGlass];
            }
            _selectedGlass = -1;
        }
        IEnumerator StartArrowAnimation()
        {
            // After 7 seconds the pack's arrow hint appears; LoadStatement and ShowOutside hide it
            // again.
            yield return new WaitForSeconds(7f);
            if(CurrentPack == 2)
            {
                _arrowAnimationP3.SetActive(true);
            }
            else
            {
                _arrowAnimation.SetActive(true);
            }
            
        }

        //Given an index of the array as a parameter it sets the ant as selected
        public void SelectAnt(int n)
        {
            // Toggles the ant. Selecting it swaps to the walking sprite, scales it to 1.2, fades
            // it to alpha 0.4, counts it and reveals the outside continue button. Deselecting
            // restores sprite, scale and full alpha and lowers the count.
            if (!_pressed[n])
            {
                _antsOut[n].GetComponent<Image>().sprite = _AntWalk;
                _antsOut[n].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

                Color _color = _antsOut[n].GetComponent<Image>().color;
                _color.a = 0.4f;
                _antsOut[n].GetComponent<Image>().color = _color;

                _pressed[n] = true;
                _numAntsSelected++;
                _button1_2outside.SetActive(true);

            }
            else
            {
                _antsOut[n].GetComponent<Image>().sprite = _AntStand;
                _antsOut[n].transform.localScale = Vector3.one;

                Color _color = _antsOut[n].GetComponent<Image>().color;
                _color.a = 1;
                _antsOut[n].GetComponent<Image>().color = _color;
                _pressed[n] = false;
                _numAntsSelected--;

            }
        }

        public void ShowOutside()
        {
            // Switches from the inside scene to the selection scene for the pack, with the
            // matching statement text played automatically.
            StatementTextComponent.AutoPlay = true;
            if (CurrentPack == 2)
            {
                StatementTextComponent.Translator.SetImmediate("S27");
                _arrowAnimationP3.SetActive(false);
                _continueButtonP3.SetActive(false);
                _insideGots.SetActive(false);
                _shelvesScene.SetActive(true);
                ResetGotsTaula();
            }
            else
            {
                StatementTextComponent.Translator.SetImmediate("S28");
                _arrowAnimation.SetActive(false);
                _continueButton.SetActive(false);
                _inside.SetActive(false);
                _outside.SetActive(true);
            }
            // Calls the base LoadStatement rather than this class's override, so the chairs, ants
            // and gots of the statement are not reactivated or reset.
            base.LoadStatement();
        }
        public override void OnSubmitButtonClick()
        {
            // Ignores clicks while a result coroutine is running or once the activity is
            // completed.
            if (!_isReady || CurrentState == State.completed)
                return;

            StartCoroutine(ManageResultCoroutine());
        }

        IEnumerator ManageResultCoroutine()
        {
            _isReady = false;
            LockUI();

            // Evaluated before the scene changes; in pack 2 this also sets _numGots, which the
            // animation loops below read.
            LastResult = IsInputCorrect();

            if (CurrentPack == 2)
            {
                _continueButtonP3.SetActive(false);
                _helpPanelGots.SetActive(false);
                _insideGots.SetActive(true);
                _shelvesScene.SetActive(false);
                StatementTextComponent.AutoPlay = false;
                StatementTextComponent.Translator.SetImmediate("S25");
            }
            else
            {
                _continueButton.SetActive(false);
                _helpPanel.SetActive(false);
                _inside.SetActive(true);
                _outside.SetActive(false);
                StatementTextComponent.AutoPlay = false;
                StatementTextComponent.Translator.SetImmediate("S26");
            }

            
            // Shows seated ants or table gots 0.7 s apart, stopping at _numCadires. With
            // _numCadires 3 and 5 selected, indices 0 to 2 appear over 2.1 s.
            int i;
            if(CurrentPack == 2)
            {
                for (i = 0; i < _numGots; i++)
                {
                    if (i >= _statement[CurrentStatement]._numCadires)
                        break;
                    yield return new WaitForSeconds(.7f);
                    _gotsTaula[i].SetActive(true);
                }
            }
            else
            {
                for (i = 0; i < _numAntsSelected; i++)
                {
                    if (i >= _statement[CurrentStatement]._numCadires)
                        break;
                    yield return new WaitForSeconds(.7f);
                    _antsInSit[i].SetActive(true);
                }
            }
            

            
            // On a wrong answer the extras beyond _numCadires are shown. With 5 selected and 3
            // chairs, two standing ants appear, or two table gots at indices 3 and 4 with the
            // cross sprite. When too few were chosen, the range is empty and nothing extra
            // appears.
            if (!LastResult)
            {
                if(CurrentPack == 2)
                {
                    for(i = _statement[CurrentStatement]._numCadires; i < _numGots; i++)
                    {
                        yield return new WaitForSeconds(.7f);
                        _gotsTaula[i].GetComponent<Image>().sprite = _gotCreu;
                        _gotsTaula[i].SetActive(true);
                    }
                }
                else
                {
                    for (i = 0; i < (_numAntsSelected) - (_statement[CurrentStatement]._numCadires); i++)
                    {
                        yield return new WaitForSeconds(.7f);
                        _antsInStand[i].SetActive(true);
                    }
                }
            }
            // Runs only after the animation, so the outcome is handled once it has been shown.
            base.OnSubmitButtonClick();

            // Wrong answers with steps left get another try: after 3 s the selection scene
            // returns. In pack 2 the dragged gots stay where they were placed; the ant branch
            // deselects all ants and hides the seated and standing ones.
            if (!LastResult && CurrentStep < MaxSteps)
            {

                yield return new WaitForSeconds(3f);
                if(CurrentPack == 2)
                {
                    StatementTextComponent.AutoPlay = false;
                    StatementTextComponent.Translator.SetImmediate("S27");
                    _insideGots.SetActive(false);
                    _shelvesScene.SetActive(true);
                    ResetGotsTaula();
                }
                else
                {
                    StatementTextComponent.AutoPlay = false;
                    StatementTextComponent.Translator.SetImmediate("S28");
                    _inside.SetActive(false);
                    _outside.SetActive(true);
                    ResetAntsOut();



                    // Hides every child of the third child of the help table instance _taula.
                    GameObject _mesa = _taula.transform.GetChild(2).gameObject;
                    for (i = 0; i < _mesa.transform.childCount; i++)
                    {
                        _mesa.transform.GetChild(i).gameObject.SetActive(false);
                    }

                    for (i = 0; i < _antsInSit.Length; i++)
                    {
                        _antsInSit[i].SetActive(false);
                    }

                    // Uses _numComensals - _numCadires, the largest number of standing ants this
                    // statement can show.
                    for(i = 0; i < _statement[CurrentStatement]._numComensals - _statement[CurrentStatement]._numCadires; i++)
                    {
                        _antsInStand[i].SetActive(false);
                    }
                }

            }
            else
            {
                // Correct answers, or wrong ones with no steps left, just hold the result on
                // screen for 3 s.
                yield return new WaitForSeconds(3f);
            }

            _isReady = true;
            UnLockUI();
        }

        private bool IsInputCorrect()
        {
            
            //Check if the number of ants selected corresponds with the number of chairs
            if(CurrentPack == 2)
            {
                // Counts every entry of _gots, active or not, whose world y lies below
                // _verticalBound, and stores that count for the submit animation.
                int total = 0;
                foreach (GameObject got in _gots)
                {
                    if (got.transform.position.y < _verticalBound.position.y)
                        total += 1;
                }
                _numGots = total;

                return (_statement[CurrentStatement]._numCadires == _numGots);
            }
            else
                return (_statement[CurrentStatement]._numCadires == _numAntsSelected);
        }

        protected override void OnPackIsReset()
        {

            // Uses the counts of MaxPackStatement to hide objects, so it clears up to the largest
            // set any statement in the pack activates.
            base.OnPackIsReset();
            if(CurrentPack == 2)
            {
                Destroy(_taula);
                CloseHelp();
                for (int i = 0; i < _statement[MaxPackStatement]._numCadires; i++)
                {
                    _chairsGots[i].SetActive(false);
                    _formigues[i].SetActive(false);
                }
                ResetGotsTaula();
                _numGots = 0;

                ResetGotsSafata();
                for (int i = 0; i < _statement[MaxPackStatement]._numGots; i++)
                {
                    _gots[i].SetActive(false);
                }


                _button3outside.SetActive(false);
            }
            else
            {
                ResetAntsOut();
                Destroy(_taula);
                _help1_2_btn.SetActive(false);
                for (int i = 0; i < _statement[MaxPackStatement]._numCadires; i++)
                {
                    _chairs[i].SetActive(false);
                    _antsInSit[i].SetActive(false);
                }

                for (int i = 0; i < _statement[MaxPackStatement]._numComensals; i++)
                {
                    _antsOut[i].SetActive(false);
                }

                for(int i = 0; i < _statement[MaxPackStatement]._numComensals - _statement[MaxPackStatement]._numCadires; i++)
                {
                    _antsInStand[i].SetActive(false);
                }

                _button1_2outside.SetActive(false);
            }
           
        }

        protected override void LoadStatement()
        {
            if(CurrentPack == 2)
            {
                _showHelpCans.SetActive(false);
                // Before showing a later statement, hides what statement CurrentStatement - 1
                // activated. With a previous _numCadires of 4 and a current one of 2, four chairs
                // are hidden and then two shown.
                if (CurrentStatement != MinPackStatement)
                {
                    Destroy(_taula);
                    CloseHelp();
                    for (int i = 0; i < _statement[CurrentStatement - 1]._numCadires; i++)
                    {
                        _chairsGots[i].SetActive(false);
                        _formigues[i].SetActive(false);
                    }
                    ResetGotsTaula();
                    _numGots = 0;

                    ResetGotsSafata();
                    for (int i = 0; i < _statement[CurrentStatement - 1]._numGots; i++)
                    {
                        _gots[i].SetActive(false);
                    }


                    _button3outside.SetActive(false);
                }
                // Returns to the inside scene with its statement text and continue buttons, and
                // hides the arrow hint until it is triggered again.
                _insideGots.SetActive(true);
                _shelvesScene.SetActive(false);
                StatementTextComponent.AutoPlay = true;
                StatementTextComponent.Translator.SetImmediate("S25");
                _continueButton.SetActive(true);
                _continueButtonP3.SetActive(true);
                _arrowAnimationP3.SetActive(false);


          

                // Activates the first _numCadires chair and _formigues pairs and the first
                // _numGots gots for the current statement.
                for (int i = 0; i < _statement[CurrentStatement]._numCadires; i++)
                {
                    _chairsGots[i].SetActive(true);
                    _formigues[i].SetActive(true);
                }


                for (int i = 0; i < _statement[CurrentStatement]._numGots; i++)
                {
                    _gots[i].SetActive(true);
                }
            }
            else
            {
                // Same cleanup as pack 2, applied to the ant objects of the previous statement.
                if (CurrentStatement != MinPackStatement)
                {
                    ResetAntsOut();
                    Destroy(_taula);
                    _help1_2_btn.SetActive(false);
                    for (int i = 0; i < _statement[CurrentStatement - 1]._numCadires; i++)
                    {
                        _chairs[i].SetActive(false);
                        _antsInSit[i].SetActive(false);
                    }

                    for (int i = 0; i < _statement[CurrentStatement - 1]._numComensals; i++)
                    {
                        _antsOut[i].SetActive(false);
                    }

                    for (int i = 0; i < _statement[CurrentStatement - 1]._numComensals - _statement[CurrentStatement - 1]._numCadires; i++)
                    {
                        _antsInStand[i].SetActive(false);
                    }

                    _button1_2outside.SetActive(false);
                }

                _inside.SetActive(true);
                _outside.SetActive(false);
                StatementTextComponent.AutoPlay = true;
                StatementTextComponent.Translator.SetImmediate("S26");
                _continueButton.SetActive(true);
                _arrowAnimation.SetActive(false);

                

                for (int i = 0; i < _statement[CurrentStatement]._numCadires; i++)
                {
                    _chairs[i].SetActive(true);
                }

                for (int i = 0; i < _statement[CurrentStatement]._numComensals; i++)
                {
                    _antsOut[i].SetActive(true);
                }
            }
        }
        private void ResetAntsOut()
        {
            // Calling SelectAnt on a pressed ant runs its deselect branch, restoring the sprite,
            // scale and alpha and lowering _numAntsSelected once for each ant that was pressed.
            for (int i = 0; i < _antsOut.Length; i++)
            {
                if (_pressed[i])
                {
                    SelectAnt(i);
                    _pressed[i] = false;
                }
            }
        }
        protected override void HelpAction(bool calledByHelper)
        {
            // Creates a help table instance inside the pack's help panel, scaled down and shifted
            // 50 units up.
            base.HelpAction(calledByHelper);
            if (CurrentPack == 2)
            {
                _taula = Instantiate(_tableSceneP3, _helpPanelGots.transform);
                _taula.transform.localScale = new Vector3(.45f, .45f, .45f);
                _taula.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 50f, 0f);
                _helpPanelGots.SetActive(true);
                _showHelpCans.SetActive(true);
                // In pack 2 asking for help also moves the player to the selection scene.
                ShowOutside();
            }
            else
            {
                _taula = Instantiate(_tableScene, _helpPanel.transform);
                _taula.transform.localScale = new Vector3(.4f, .4f, .4f);
                _taula.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 50f, 0f);
                _helpPanel.SetActive(true);
            }
            
        }

        public void CloseHelp()
        {
            if(CurrentPack == 2)
            {
                // Destroys the help table instance and hides the help panel of the active pack.
                Destroy(_taula);
                _helpPanelGots.SetActive(false);
            }
            else
            {
                Destroy(_taula);
                _helpPanel.SetActive(false);
            }
        }
        public void CloseHelpPanel()
        {
            _helpPanelGots.SetActive(false);
        }
        public void ShowHelpPanel()
        {
            // Toggles the pack 2 help panel, so the same control both opens and closes it.
            _helpPanelGots.SetActive(!_helpPanelGots.activeSelf);
        }

        public void GotsToOrigin()
        {
            // Sends every got back to its captured origin and clears the stored count.
            ResetGotsSafata();
            _numGots = 0;
        }

        private void ResetGotsSafata()
        {
            for(int i = 0; i < _gots.Length; i++)
            {
                // Relies on _originPositions, which is filled only when Start ran in pack 2.
                _gots[i].transform.position = _originPositions[i];
            }
        }

        private void ResetGotsTaula()
        {
            for(int i = 0; i < _gotsTaula.Length; i++)
            {
                // Hides every table got and restores _gotOk, since a wrong answer may have
                // switched some to the cross sprite.
                _gotsTaula[i].SetActive(false);
                _gotsTaula[i].GetComponent<Image>().sprite = _gotOk;
            }
        }

        private bool IsGoalPosition()
        {
            if (_selectedGlass != -1)
            {
                Vector3 _gotPos = _gots[_selectedGlass].transform.position;
                // With the tray at (500, 400), a got at (450, 300) is on the goal, while one at
                // (520, 300) is not because it lies to the right.
                if(_safata.position.x > _gotPos.x && _safata.position.y > _gotPos.y)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            return false;
        }

        private void PutBallOnGoal()
        {
            // The continue button appears as soon as any got has been dropped on a goal.
            _button3outside.SetActive(true);
            // Each got snaps to the goal position with its own index.
            _gots[_selectedGlass].transform.position = _goalPositions[_selectedGlass].position;
        }

        private void SetOriginPositions()
        {
            for(int i = 0; i < _gots.Length; i++)
            {
                _originPositions[i] = _gots[i].transform.position;
            }
        }

        public void ShowHelpP1_2()
        {
            // Shows the help panel outside pack 2 and hides the button that opens it; HideHelp1_2
            // swaps them back.
            _helpPanel.SetActive(true);
            _help1_2_btn.SetActive(false);
        }

        public void HideHelp1_2()
        {
            _helpPanel.SetActive(false);
            _help1_2_btn.SetActive(true);
        }

        private void OnDestroy()
        {
            // Removes the handlers added in Start, so the tutorial and the gots no longer call
            // into this destroyed controller.
            TutorialComponent.OnClose -= OnCloseTutorial;
            TutorialComponent.OnOpen -= OnStartTutorial;
            foreach (ProDraggable glass in _gotsProDraggable)
            {
                glass.OnPointerDownEvent -= OnGlassSelected;
                glass.OnPointerUpEvent -= OnBallDeselected;
            }
        }
    }

}
