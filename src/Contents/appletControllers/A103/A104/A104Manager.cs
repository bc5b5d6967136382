/*
 * Runs the A104 step of the A103 activity. In multiple-choice mode it spawns one clickable FlyBox
 * per distinct decomposition text. In to-write mode it spawns one FlyBoxWithInputs for the learner
 * to fill in. Both paths end the same way: the chosen box flies to the main screen's decomposition
 * block, its merge animation raises OnFlyBoxMerging, and GoToMacsView hands the box's text to the
 * A103 controller. In to-write mode, wrong submissions climb a ladder of help tracked by the three
 * A104_2 flags, and the fake help button offers the same help on demand.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Core.UI.Others;
using UnityEngine.UI;
using Core.UI;

namespace Contents.AppletControllers.A103.A104
{
    public class A104Manager : MonoBehaviour
    {
        [SerializeField] private A103Controller _a103Controller;
        [SerializeField] private GameObject _flyBoxesParent;
        [SerializeField] private FlyBox _flyBoxPrefab;
        [SerializeField] private FlyBoxWithInputs _inputsFlyBoxPrefab;
        [SerializeField] private FlyBox _backButton;
        [SerializeField] private GameObject _fakeHelp;
        [SerializeField] private Button _submitButtonFake;
        [SerializeField] private UIComponent _submitButtonFakeUI;

        /// <summary>
        /// These are the to-write escalation flags, and InitA104_2 resets them. help0 marks the
        /// first tip, help1 the guided help, and help2 the revealed answer.
        /// SubmitButtonFakeCoroutine reads them to pick its next response.
        /// </summary>
        public bool A104_2_help0Used { get; set; }
        public bool A104_2_help1Used { get; set; }
        public bool A104_2_help2Used { get; set; }

        public FlyBox SelectedFlyBox { get; private set; }
        public FlyBoxWithInputs InputsFlyBox { get; private set; }

        private List<FlyBox> _flyBoxes = new List<FlyBox>();

        void Start()
        {
            _backButton.gameObject.SetActive(true);
            _backButton.OnClick += OnBackButtonClick;
            _backButton.StartAnimation(FlyBoxsAnimations.Escape);
            _fakeHelp.SetActive(false);
        }

        public void SetFlyBoxes()
        {
            if (!_flyBoxesParent.activeSelf)
                _flyBoxesParent.SetActive(true);

            // Subscribes ShowFakeHelp so the fake help appears once the helper character's
            // animation ends.
            ActivateFakeHelp();

            Dictionary<DecompositionSystem, string> decompositions = _a103Controller.StatementGenerator.GenerateA104Decompositions(_a103Controller.Statement);

            RemoveEqualDecompositions(decompositions);
            List<DecompositionSystem> rndIds = new List<DecompositionSystem>();

            foreach (var decomposition in decompositions)
            {
                rndIds.Add(decomposition.Key);
            }

            // decompositions.Count stays fixed while rndIds shrinks by one per call. Each
            // remaining key therefore gets exactly one box, placed in random order, and an empty
            // dictionary spawns nothing.
            for (int i = 0; i < decompositions.Count; i++)
            {
                NewFlyBox(rndIds, decompositions);
            }
        }

        /// <summary>
        /// Keeps one entry per text. For keys A and B with equal text, checking A against B queues
        /// A; checking B against A is then skipped because A is already queued, so B survives. With
        /// A, B and C all equal, A is queued twice and B once, and C remains; the repeat is
        /// harmless because Remove on a missing key returns false. Removal waits until after the
        /// loops because a Dictionary cannot change while it is enumerated.
        /// </summary>
        private void RemoveEqualDecompositions(Dictionary<DecompositionSystem, string> decompositions)
        {
            List<DecompositionSystem> decompositionsToRemove = new List<DecompositionSystem>();

            foreach (var decomposition in decompositions)
            {
                foreach (var decompositionTest in decompositions)
                {
                    if (IsDecompositionRepeated(decompositionTest, decomposition) && !decompositionsToRemove.Contains(decompositionTest.Key))
                    {
                        decompositionsToRemove.Add(decomposition.Key);
                    }
                }
            }

            foreach (var decomposition in decompositionsToRemove)
            {
                decompositions.Remove(decomposition);
            }
        }

        /// <summary>
        /// Returns true only for two different keys with equal text, so comparing an entry with
        /// itself never marks it.
        /// </summary>
        private bool IsDecompositionRepeated(KeyValuePair<DecompositionSystem, string> decompositionCompare, KeyValuePair<DecompositionSystem, string> decompositionTest)
        {
            return decompositionCompare.Key != decompositionTest.Key && decompositionTest.Value.Equals(decompositionCompare.Value);
        }

        void NewFlyBox(List<DecompositionSystem> rndIds, Dictionary<DecompositionSystem, string> decompositions)
        {
            // The integer form of Random.Range excludes its upper bound, so index is a valid
            // position whenever rndIds is non-empty. Removing the picked key below stops it from
            // being drawn twice.
            int index = Random.Range(0, rndIds.Count);

            FlyBox flyBox = Instantiate(_flyBoxPrefab, _flyBoxesParent.transform);
            flyBox.SetDecomposition(new KeyValuePair<DecompositionSystem, string>(rndIds[index], decompositions[rndIds[index]]));

            _flyBoxes.Add(flyBox);

            flyBox.OnClick += OnFlyBoxSelected;
            flyBox.OnDestroyed += OnFlyBoxDestroyed;
            flyBox.OnFlyBoxMerging += OnFlyBoxIsMerging;

            rndIds.RemoveAt(index);
        }

        /// <summary>
        /// Runs as a box's merge animation is ending, and the box's text becomes the main screen
        /// decomposition. Any input box is destroyed here, so in to-write mode the submitted box
        /// disappears after it merges.
        /// </summary>
        private void OnFlyBoxIsMerging(FlyBox flyBox)
        {
            GoToMacsView(flyBox.GetDecomposition());

            if (InputsFlyBox != null) Destroy(InputsFlyBox.gameObject);
        }

        /// <summary>
        /// The chosen box moves to the top sorting order while every other box plays Escape and
        /// drops below it. LerpToPosition then flies the chosen box to the decomposition block, and
        /// its arrival starts the merge.
        /// </summary>
        void OnFlyBoxSelected(FlyBox selectedFlyBox)
        {
            _submitButtonFake.gameObject.SetActive(false);

            SelectedFlyBox = selectedFlyBox;

            selectedFlyBox.SendToTop();

            foreach (var flyBox in _flyBoxes)
            {
                if (flyBox != selectedFlyBox)
                {
                    flyBox.StartAnimation(FlyBoxsAnimations.Escape);
                    flyBox.SendToBottom();
                }
            }

            selectedFlyBox.LerpToPosition(_a103Controller.MainScreen.DecompositionBlock.transform.position);
        }

        void OnFlyBoxDestroyed(FlyBox flyBox)
        {
            flyBox.OnClick -= OnFlyBoxSelected;
            flyBox.OnClick -= OnFlyBoxDestroyed;
            flyBox.OnFlyBoxMerging -= OnFlyBoxIsMerging;
        }

        public void DestroyFlyBoxes()
        {
            foreach (var flyBox in _flyBoxes)
            {
                Destroy(flyBox.gameObject);
            }

            _flyBoxes.Clear();
            _flyBoxesParent.SetActive(false);
        }

        /// <summary>
        /// Undoes a choice. In multiple choice, it reactivates every box and plays Return, which
        /// also restores the alpha that the end of the merge set to zero. In to-write mode, it
        /// starts a fresh attempt with reset help flags and a new input box.
        /// </summary>
        void OnBackButtonClick(FlyBox flyBox)
        {
            _fakeHelp.SetActive(true);
            _a103Controller.HideMacs();

            switch (_a103Controller.Statement.ActivityMode)
            {
                case ActivityMode.MultipleChoice:
                    foreach (var fBox in _flyBoxes)
                    {
                        if(!fBox.gameObject.activeSelf) fBox.gameObject.SetActive(true);

                        fBox.StartAnimation(FlyBoxsAnimations.Return);
                    }
                    break;

                case ActivityMode.ToWrite:
                    InitA104_2();
                    SetWriteFlyBox(_a103Controller.Statement.Dividend, _a103Controller.Statement.Divisor);
                    break;
            }

            _backButton.StartAnimation(FlyBoxsAnimations.Escape);
        }

        /// <summary>
        /// This is a one-shot hook, because ShowFakeHelp removes itself when it fires. GoToMacsView
        /// and a correct submission remove it early, so the fake help does not pop up after the
        /// view has moved on.
        /// </summary>
        void ActivateFakeHelp()
        {
            _a103Controller.HelpComponentPro.OnCharacterAnimationEnds += ShowFakeHelp;
        }

        private void ShowFakeHelp()
        {
            _a103Controller.HelpComponentPro.OnCharacterAnimationEnds -= ShowFakeHelp;
            _fakeHelp.SetActive(true);
        }

        /// <summary>
        /// BuildDecomposition must run first, because ActiveMacs is read from the values it
        /// produces.
        /// </summary>
        void GoToMacsView(string decomposition)
        {
            _fakeHelp.SetActive(false);
            _a103Controller.HelpComponentPro.OnCharacterAnimationEnds -= ShowFakeHelp;

            _a103Controller.MainScreen.BuildDecomposition(decomposition);
            _a103Controller.ActiveMacs = _a103Controller.MainScreen.DecompositionValues.Count;
            _a103Controller.MainScreen.ShowDecomposition();
            _a103Controller.SetMacs();
        }

        public void ShowBackBtn(bool show = true)
        {
            if (show) _backButton.StartAnimation(FlyBoxsAnimations.Return);
            else _backButton.StartAnimation(FlyBoxsAnimations.Escape);
        }

        #region AP4_2
        /// <summary>
        /// Clearing listeners first stops repeated trips through the back button from stacking
        /// several submit handlers on the button.
        /// </summary>
        public void InitA104_2()
        {
            _submitButtonFake.gameObject.SetActive(true);
            _submitButtonFake.onClick.RemoveAllListeners();
            _submitButtonFake.onClick.AddListener(OnInputFlyBoxSubmited);

            ActivateFakeHelp();

            A104_2_help0Used = false;
            A104_2_help1Used = false;
            A104_2_help2Used = false;
        }

        public void SetWriteFlyBox(int dividend, int divisor)
        {
            InputsFlyBox = Instantiate(_inputsFlyBoxPrefab, _flyBoxesParent.transform);

            InputsFlyBox.InitBox(dividend, divisor, 2);
            InputsFlyBox.SelectEmptyInputField();
            // Only the merge event is wired, because SubmitButtonFakeCoroutine moves this box
            // rather than a click.
            InputsFlyBox.OnFlyBoxMerging += OnFlyBoxIsMerging;
        }

        public void OnInputFlyBoxSubmited()
        {
            StartCoroutine(SubmitButtonFakeCoroutine());
        }

        /// <summary>
        /// If the inputs are correct, empty fields are hidden, filled ones are locked, and the box
        /// flies off to merge. If they are wrong, the response escalates. The first miss gives a
        /// tip. The second gives a tip, waits four seconds, then gives guided help. The third fills
        /// in the answer and resubmits. Once every flag is set and the inputs are still wrong, no
        /// branch runs.
        /// </summary>
        IEnumerator SubmitButtonFakeCoroutine()
        {
            if (AreInputsFlyBoxCorrect())
            {
                foreach (var input in InputsFlyBox.Inputs)
                {
                    if (input.Text.text == string.Empty) input.SwitchState(FlyBoxInputField.Status.Hidden);
                    else input.SwitchState(FlyBoxInputField.Status.LockedWithContent);
                }

                InputsFlyBox.LerpToPosition(_a103Controller.MainScreen.DecompositionBlock.transform.position);

                _submitButtonFake.gameObject.SetActive(false);
                _a103Controller.HelpComponentPro.OnCharacterAnimationEnds -= ShowFakeHelp;

                if (NumericKeyBoard.Instance.ActiveInputField != null)
                {
                    NumericKeyBoard.Instance.ActiveInputField.Deselect();
                }

                _fakeHelp.SetActive(false);
            }
            else if (!A104_2_help0Used && !A104_2_help1Used)
            {
                A104_2_Help1_Tip();
            }
            else if (!A104_2_help1Used)
            {
                A104_2_Help1_Tip();
                yield return new WaitForSeconds(4f);
                A104_2_Help1Action();
            }
            else if (!A104_2_help2Used)
            {
                StartCoroutine(A104_2_H1_ShowCorrectResultCoroutine());
            }
        }

        /// <summary>
        /// Sums the parsed values and checks two rules against the divisor. Take divisor 4 and
        /// dividend 50: 40+10 passes, since only 10 leaves a remainder and the sum is 50. 40+8+2
        /// fails because 2 is below 4, and 41+9 fails because both values leave a remainder. The
        /// flags are stored on the box so that A104_2_Help1_Tip can choose its message, and a zero
        /// divisor would throw at the modulo.
        /// </summary>
        private bool AreInputsFlyBoxCorrect()
        {
            List<int> decompsitionsList = A103Utils.GetValuesFromString(InputsFlyBox.GetDecomposition());
            InputsFlyBox.TooLittleDecomposedValue = false;
            InputsFlyBox.TooMuchQuotientsWithReminder = false;

            int sum = 0;
            int counterRemainder = 0;

            foreach (var d in decompsitionsList)
            {
                if (d < _a103Controller.Statement.Divisor) InputsFlyBox.TooLittleDecomposedValue = true;
                if (d % _a103Controller.Statement.Divisor != 0) counterRemainder++;
                sum += d;
            }

            if (counterRemainder > 1) InputsFlyBox.TooMuchQuotientsWithReminder = true;

            return sum == InputsFlyBox.Dividend && !InputsFlyBox.TooLittleDecomposedValue && !InputsFlyBox.TooMuchQuotientsWithReminder;
        }

        /// <summary>
        /// Re-checks the inputs to refresh the flags, locks submit for five seconds, and shows one
        /// message. Too-small values take priority over extra remainders, and a wrong sum is the
        /// fallback. help0 is marked used even if the inputs were correct.
        /// </summary>
        private void A104_2_Help1_Tip()
        {
            if (!AreInputsFlyBoxCorrect())
            {
                StartCoroutine(LockSubmitButton());
                if (InputsFlyBox.TooLittleDecomposedValue) _a103Controller.SetHelpText("S4470", null,UIBaffle.BaffleType.vertical, true, null);
                else if (InputsFlyBox.TooMuchQuotientsWithReminder) _a103Controller.SetHelpText("S5625", null, UIBaffle.BaffleType.vertical, true, null);
                else _a103Controller.SetHelpText("C324", new string[] { _a103Controller.Statement.Dividend.ToString() }, UIBaffle.BaffleType.horizontal, true, null);
            }
            A104_2_help0Used = true;
        }

        IEnumerator LockSubmitButton()
        {
            _submitButtonFakeUI.Lock();
            yield return new WaitForSeconds(5f);
            _submitButtonFakeUI.Unlock();
        }

        /// <summary>
        /// help1 is set at once, before the coroutine's eight-second wait. A submit during that
        /// wait therefore already reaches the next rung.
        /// </summary>
        private void A104_2_Help1Action()
        {
            _submitButtonFakeUI.Lock();
            StartCoroutine(A104_2_Help1ActionCoroutine());
            A104_2_help1Used = true;
        }

        IEnumerator A104_2_Help1ActionCoroutine()
        {
            _a103Controller.SetHelpText("S4468", null, UIBaffle.BaffleType.vertical, true, null);
            yield return new WaitForSeconds(8f);
            InputsFlyBox.Help1(_a103Controller.MainScreen.CorrectDecompositionText);
            _a103Controller.SetHelpText("C323", new string[] { _a103Controller.Statement.Dividend.ToString() }, UIBaffle.BaffleType.horizontal, true, null);
            _submitButtonFakeUI.Unlock();
        }

        /// <summary>
        /// Fills in the correct text, then after 1.5 s submits again through the normal path, which
        /// re-checks the inputs. Submit is unlocked 2 s after that.
        /// </summary>
        IEnumerator A104_2_H1_ShowCorrectResultCoroutine()
        {
            _submitButtonFakeUI.Lock();
            InputsFlyBox.Help2(_a103Controller.MainScreen.CorrectDecompositionText);
            A104_2_help2Used = true;

            yield return new WaitForSeconds(1.5f);
            OnInputFlyBoxSubmited();
            yield return new WaitForSeconds(2f);
            _submitButtonFakeUI.Unlock();
        }

        /// <summary>
        /// Handles the fake help button. In multiple choice, it shows a hint and hooks DisableHelp
        /// to the next help status change. In to-write mode, it gives guided help and re-arms the
        /// fake help, or reveals the answer once guided help has already been used.
        /// </summary>
        public void HelpActionFake()
        {
            _fakeHelp.SetActive(false);

            switch (_a103Controller.Statement.ActivityMode)
            {
                case ActivityMode.MultipleChoice:
                    _a103Controller.HelpComponentPro.OnStatusChanges += _a103Controller.DisableHelp;
                    _a103Controller.SetHelpText("S4193", null, UIBaffle.BaffleType.vertical, true, null);
                    break;

                case ActivityMode.ToWrite:
                    if (!A104_2_help1Used)
                    {
                        A104_2_Help1Action();
                        ActivateFakeHelp();
                    }
                    else
                    {
                        StartCoroutine(A104_2_H1_ShowCorrectResultCoroutine());
                    }
                    break;
            }
        }
        #endregion
    }
}
