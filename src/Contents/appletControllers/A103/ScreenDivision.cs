/*
 * Holds one division problem and the UI that shows it: dividend and divisor labels, quotient and
 * remainder inputs, and signs. InitDivision computes the answers and ShowDivision picks which
 * parts are visible. SwitchState sets the locks and the display colour, and CheckDivision compares
 * the typed text with the stored answers. Help hooks up the input selection events, keeps correct
 * answers locked and moves wrong ones into placeholders; ResetScreen removes the listeners and
 * clears all text. Update keeps the remainder input locked until a quotient is typed.
 */
using Definitions;
using static Definitions.General;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;



namespace Contents.AppletControllers.A103
{
    public abstract class ScreenDivision : Screen, IDivision
    {
        //Attributes
        #region Screen Atributes
        [Header("ScreenDivision Atributes")]
        [SerializeField] private GameObject _divisionContainer;
        [SerializeField] private GameObject _reminderContainer;
        [SerializeField] private GameObject _inputsContainer;
        [SerializeField] private GameObject _divisionSign;
        [SerializeField] private GameObject _equalSign1;
        [SerializeField] private GameObject _equalSign2;
        [SerializeField] protected TextMeshProUGUI _dividendField;
        [SerializeField] protected TextMeshProUGUI _divisorField;
        
        [SerializeField] protected ScreenInputField _quotientField;
        [SerializeField] protected ScreenInputField _reminderField;
        #endregion

        #region Enums
        public enum DivisionFormat { DividendOnly, Minimal, Full }
        public enum State { Off, Ready, Incorrect, Correct }
        #endregion

        #region Delegates
        public delegate void SelectedHelp(ScreenDivision screenDivision);
        #endregion

        #region Properties
        /// <summary>
        /// Starts as Ready. SwitchState writes it for every state except Off, so switching to Off
        /// keeps the previous value.
        /// </summary>
        public State CurrentState { get; set; } = State.Ready;
        public readonly Color32 BLUE = new Color32(86, 158, 255, 255);
        public int Divisor { get; set; }
        public int Dividend { get; set; }
        public int Quotient { get; set; }
        public int Reminder { get; set; }
        public ScreenInputField QuotientInput => _quotientField;
        public ScreenInputField ReminderInput => _reminderField;
        public TextMeshProUGUI DividendField => _dividendField;
        public TextMeshProUGUI DivisorField => _divisorField;
        #endregion

        #region Events
        public event SelectedHelp OnReminderInputSelected;
        public event SelectedHelp OnQuotientInputSelected;
        public event SelectedHelp OnQuotientInputDeselected;
        #endregion

        #region Unity_Methods
        /// <summary>
        /// Acts only when there is a remainder and the state is Ready or Incorrect, so it does not
        /// undo the Correct locks. The remainder input stays locked while the quotient text is
        /// empty.
        /// </summary>
        void Update()
        {
            if (Reminder != 0)
            {
                if (CurrentState == State.Incorrect || CurrentState == State.Ready)
                {
                    if (_quotientField.Text.Length == 0)
                        _reminderField.Lock();
                    else
                        _reminderField.Unlock();
                }
            }
        }
        #endregion

        #region Virtual_Methods
        /// <summary>
        /// Uses integer division: divisor 7 and dividend 52 give Quotient 7 and Reminder 3. A zero
        /// divisor throws DivideByZeroException after Divisor and Dividend are already set.
        /// </summary>
        public virtual void InitDivision(int divisor, int dividend)
        {
            Divisor = divisor;
            Dividend = dividend;
            Reminder = dividend % divisor;
            Quotient = dividend / divisor;
        }

        /// <summary>
        /// Removes the input listeners and blanks the inputs, placeholders and labels. It then
        /// switches to Ready, which unlocks both inputs and turns the display orange.
        /// </summary>
        public virtual void ResetScreen()
        {
            _reminderField.InputField.OnSelectEvent.RemoveListener(ReminderSelected);
            _quotientField.InputField.OnSelectEvent.RemoveListener(QuotientSelected);
            _quotientField.InputField.OnDeselectEvent.RemoveListener(QuotientDeselected);

            _reminderField.InputField.AttachedText.text = string.Empty;
            _quotientField.InputField.AttachedText.text = string.Empty;

            _quotientField.InputField.Placeholder.AttachedText.text = string.Empty;
            _reminderField.InputField.Placeholder.AttachedText.text = string.Empty;

            _dividendField.text = string.Empty;
            _divisorField.text = string.Empty;
            SwitchState(State.Ready);
        }

        /// <summary>
        /// A correct answer is locked in place. A wrong answer moves into the placeholder and its
        /// input is emptied, so the learner sees the earlier try while retyping: Quotient 7 with
        /// text "6" leaves placeholder "6" and an empty field. The remainder is handled only when
        /// Reminder is above zero.
        /// </summary>
        public virtual void Help()
        {
            // Each call adds these listeners; ResetScreen is what removes them.
            _reminderField.InputField.OnSelectEvent.AddListener(ReminderSelected);
            _quotientField.InputField.OnSelectEvent.AddListener(QuotientSelected);

            if (_quotientField.Text == Quotient.ToString())
                _quotientField.Lock();
            else
            {
                _quotientField.InputField.Placeholder.AttachedText.text = _quotientField.Text;
                _quotientField.Text = string.Empty;
            }

            if (Reminder > 0)
            {
                if (_reminderField.Text == Reminder.ToString())
                    _reminderField.Lock();
                else
                {
                    _reminderField.InputField.Placeholder.AttachedText.text = _reminderField.Text;
                    _reminderField.Text = string.Empty;
                }
            }
        }

        /// <summary>
        /// DividendOnly shows just the dividend. Minimal adds the sign and the divisor. Full adds
        /// the equals signs and inputs, clears both inputs, and shows the remainder part only when
        /// Reminder is nonzero. Every format writes both labels, even when they are hidden.
        /// </summary>
        public virtual void ShowDivision(DivisionFormat format)
        {
            switch (format)
            {
                case DivisionFormat.DividendOnly:
                    _divisionContainer.SetActive(true);
                    _reminderContainer.SetActive(false);
                    _equalSign1.SetActive(false);
                    _equalSign2.SetActive(false);
                    _quotientField.gameObject.SetActive(false);
                    _divisorField.text = Divisor.ToString();
                    _dividendField.text = Dividend.ToString();
                    _divisionSign.SetActive(false);
                    _divisorField.gameObject.SetActive(false);
                    _inputsContainer.SetActive(false);
                    break;
                case DivisionFormat.Minimal:
                    _divisionContainer.SetActive(true);
                    _reminderContainer.SetActive(false);
                    _equalSign1.SetActive(false);
                    _equalSign2.SetActive(false);
                    _quotientField.gameObject.SetActive(false);
                    _divisorField.text = Divisor.ToString();
                    _dividendField.text = Dividend.ToString();
                    _divisionSign.SetActive(true);
                    _inputsContainer.SetActive(false);
                    _divisorField.gameObject.SetActive(true);
                    break;
                case DivisionFormat.Full:
                    _divisionContainer.SetActive(true);
                    _reminderContainer.SetActive(Reminder != 0);
                    _equalSign1.SetActive(true);
                    _equalSign2.SetActive(true);
                    _quotientField.gameObject.SetActive(true);
                    _divisorField.text = Divisor.ToString();
                    _dividendField.text = Dividend.ToString();
                    _quotientField.Text = string.Empty;
                    _reminderField.Text = string.Empty;
                    _divisionSign.SetActive(true);
                    _inputsContainer.SetActive(true);
                    _divisorField.gameObject.SetActive(true);
                    break;
            }
        }
        #endregion

        #region Normal_Methods
        /// <summary>
        /// Selects the quotient input if it is editable. Otherwise it selects the remainder input
        /// when that is editable and the division leaves a remainder; if neither applies, nothing
        /// is selected.
        /// </summary>
        public void Focus()
        {
            if (!_quotientField.IsLocked)
                _quotientField.InputField.Select();
            else if (!_reminderField.IsLocked && !IsExactDivision)
                _reminderField.InputField.Select();
        }

        /// <summary>
        /// The quotient text must equal Quotient.ToString() exactly, so "07" fails. The remainder
        /// must match as well, except that an empty remainder passes for an exact division.
        /// </summary>
        public bool CheckDivision()
        {
            if (_quotientField.Text == Quotient.ToString())
                return _reminderField.Text == Reminder.ToString() || (_reminderField.Text == ""
                                                                      && Reminder == 0);
            return false;
        }
        
        /// <summary>
        /// The remainder counts as empty only while its container is active, which Full sets when
        /// Reminder is nonzero.
        /// </summary>
        public bool IsAnyEmptyField()
        {
            return _quotientField.Text == string.Empty 
                   || (_reminderContainer.activeSelf && _reminderField.Text == string.Empty);
        }

        /// <summary>
        /// Off hides the containers and greys the display without changing CurrentState or the
        /// locks; Incorrect only recolours and leaves the inputs editable.
        /// </summary>
        public void SwitchState(State state)
        {
            switch (state)
            {
                case State.Off:
                    _divisionContainer.SetActive(false);
                    _reminderContainer.SetActive(false);
                    _inputsContainer.SetActive(false);
                    ChangeDisplayColor(Screen.ColorIds.grey);
                    break;
                case State.Correct:
                    CurrentState = state;
                    _quotientField.Lock();
                    _reminderField.Lock();
                    ChangeDisplayColor(ColorIds.green);
                    break;
                case State.Incorrect:
                    CurrentState = state;
                    ChangeDisplayColor(ColorIds.red);
                    break;
                case State.Ready:
                    CurrentState = state;
                    _quotientField.Unlock();
                    _reminderField.Unlock();
                    ChangeDisplayColor(ColorIds.orange);
                    break;
            }

        }

        public bool IsExactDivision => Reminder == 0;

        /// <summary>
        /// Writes both answers, including a remainder of "0" for an exact division, then locks the
        /// inputs by switching to Correct.
        /// </summary>
        public void Solve()
        {
            _quotientField.Text = Quotient.ToString();
            _reminderField.Text = Reminder.ToString();
            SwitchState(State.Correct);
        }

        #endregion

        #region Events_Methods
        /// <summary>
        /// The GameObject from the select event is not used; listeners receive this screen instead.
        /// </summary>
        protected void ReminderSelected(GameObject g)
        {
            OnReminderInputSelected?.Invoke(this);
        }

        protected void QuotientSelected(GameObject g)
        {
            OnQuotientInputSelected?.Invoke(this);
        }

        protected void QuotientDeselected(GameObject g)
        {
            OnQuotientInputDeselected?.Invoke(this);
        }
        #endregion

        #region Coroutines

        /// <summary>
        /// Grows the target's local scale by zoomFactor on x and y in about half a second, since t
        /// rises by 2 per second. It then holds for 0.5 s, shrinks back the same way and waits 0.5
        /// s more, roughly 2 s in all.
        /// </summary>
        public IEnumerator ZoomCoroutine(Transform target, float zoomFactor = 0.4f)
        {
            Vector3[] targetZooms = new Vector3[] { target.localScale, target.localScale + new Vector3(zoomFactor, zoomFactor, 0) };

            float initialT = 0f;
            float zoomSpeed = 2f;

            while (initialT < 1f)
            {
                target.localScale = Vector3.Lerp(targetZooms[0], targetZooms[1], initialT);
                initialT += Time.deltaTime * zoomSpeed;
                yield return null;
            }


            initialT = 0f;
            yield return new WaitForSeconds(0.5f);

            while (initialT < 1f)
            {
                target.localScale = Vector3.Lerp(targetZooms[1], targetZooms[0], initialT);
                initialT += Time.deltaTime * zoomSpeed;
                yield return null;
            }

            yield return new WaitForSeconds(0.5f);
        }

        #endregion

    }
}
