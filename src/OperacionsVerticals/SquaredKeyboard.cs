/*
 * Drives the on-screen number pad for the vertical operations. It tracks which SquareKeyboardInput
 * is active, appends or erases characters in it, and raises events so other components react to
 * each edit. On-screen buttons and physical keys, read each frame in Update, share the same
 * methods. Operation buttons are forwarded to the SumaVertical controller, and are skipped while
 * it is moving. Selecting a field puts the blinking caret on it and slides the panel so its arrow
 * stays within a band of the panel. Locking is counted and also locks the attached result button.
 */
using System.Collections.Generic;
using Core.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace OperacionsVerticals
{
    public class SquaredKeyboard : UIComponent
    {
        public event UnityAction<SquareKeyboardInput> OnActiveField;
        /// <summary>
        /// Raised after a character is removed. When backspace hits a field that is already empty,
        /// OnFieldDeleted is raised instead.
        /// </summary>
        public event UnityAction<SquareKeyboardInput> OnNumberEreased;
        public event UnityAction<SquareKeyboardInput> OnFieldDeleted;
        public event UnityAction<SquareKeyboardInput> OnNumberAdd;

        [SerializeField] private ResultBtnController _resultBtnController;

        [SerializeField] private RectTransform _rt;
        [SerializeField] private AudioClip _keyEffect;

        [SerializeField] private RectTransform _caretBlink;
        [SerializeField] private RectTransform _arrow;

        [SerializeField] private Button _sumaBtn;
        [SerializeField] private Button _restaBtn;
        [SerializeField] private Button _resultBtn;
        [SerializeField] private Button _resetBtn;
        [SerializeField] private Button _backBtn;
        [SerializeField] private Button _oneBtn;
        [SerializeField] private Button _twoBtn;
        [SerializeField] private Button _threeBtn;
        [SerializeField] private Button _fourBtn;
        [SerializeField] private Button _fiveBtn;
        [SerializeField] private Button _sixBtn;
        [SerializeField] private Button _sevenBtn;
        [SerializeField] private Button _eightBtn;
        [SerializeField] private Button _nineBtn;
        [SerializeField] private Button _zeroBtn;
        [SerializeField] private Button _b10Btn;
        [SerializeField] private Button _commaBtn;

        [SerializeField] private Color32 _currentOperatorColor;
        [SerializeField] private Color32 _lockedOperatorColor;

        /// <summary>
        /// Checked when activating, typing and erasing. While it is true a field can still become
        /// ActiveText, but it gets no caret, no panel move and no OnActiveField event.
        /// </summary>
        private bool _isNumericKeyboardlocked = false;

        public Button Suma_btn => _sumaBtn;
        public Button Resta_btn => _restaBtn;
        public Button B10_btn => _b10Btn;
        public Button Reset_btn => _resetBtn;
        public Button Back_btn => _backBtn;
        public Button Result_btn => _resultBtn;
        public Button One => _oneBtn;
        public Button Two => _twoBtn;
        public Button Three => _threeBtn;
        public Button Four => _fourBtn;
        public Button Five => _fiveBtn;
        public Button Six => _sixBtn;
        public Button Seven => _sevenBtn;
        public Button Eight => _eightBtn;
        public Button Nine => _nineBtn;
        public Button Zero => _zeroBtn;
        public Button CommaBtn => _commaBtn;
        public SumaVertical_Controller SumaVertical { get; set; }
        public RectTransform Arrow => _arrow;
        public RectTransform Caret => _caretBlink;
        /// <summary>
        /// The field that receives typed characters; DeselectInputField sets it to null.
        /// </summary>
        public SquareKeyboardInput ActiveText { get; private set; }
        public RectTransform Rt => _rt;
        public DecimalProperties DecimalAttributes { get; set; } = new DecimalProperties(false, string.Empty);

        public ResultBtnController ResultBtnController
        {
            get => _resultBtnController;
            private set => _resultBtnController = value;
        }

        /// <summary>
        /// Also attaches a handler to the static SquareKeyboardInput.OnInputIsCreated event. Any
        /// input created while SumaVertical.IsOperationActive is true is then initialized with this
        /// keyboard. The caret starts hidden, with no field selected.
        /// </summary>
        public void Init(SumaVertical_Controller sumaVertical)
        {
            SumaVertical = sumaVertical;
            SquareKeyboardInput.OnInputIsCreated += input =>
            {
                if (SumaVertical.IsOperationActive)
                {
                    input.Init(this);
                }
            };

            DeselectInputField();
        }

        /// <summary>
        /// Ignored while SumaVertical is moving. The caret and panel are positioned before
        /// OnActiveField fires, so listeners see the final layout.
        /// </summary>
        public virtual void ActivateInputField(SquareKeyboardInput input)
        {
            if (SumaVertical.IsMoving)
            {
                return;
            }

            ActiveText = input;

            if (!_isNumericKeyboardlocked)
            {
                UpdateCaretSetup();
                NewKeyboardPosition();
                OnActiveField?.Invoke(input);
            }
        }

        internal void UpdateCaretSetup()
        {
            if (ActiveText == null)
            {
                return;
            }

            _caretBlink.gameObject.SetActive(true);
            // Being the last sibling makes the caret draw above the other children.
            _caretBlink.transform.SetAsLastSibling();
            // The caret is sized from the field's font: size 50 gives a 5 by 40 bar.
            _caretBlink.sizeDelta = new Vector3(ActiveText.Tmp.fontSize / 10, ActiveText.Tmp.fontSize * 0.8f);

            // Forces a layout pass so the field's position is current before the caret is moved
            // onto it.
            Canvas.ForceUpdateCanvases();
            _caretBlink.transform.position = ActiveText.transform.position;
        }

        /// <summary>
        /// The arrow is first levelled with the active field. The panel is then moved in 5-unit
        /// steps until the arrow's local y lies between panel y − height/1.5 and panel y +
        /// height/3. Example: with height 300, the panel at 0 and the arrow at 130, the upper limit
        /// of 100 is exceeded, so the panel rises to 30.
        /// </summary>
        private void NewKeyboardPosition()
        {
            Arrow.transform.position = new Vector3(Arrow.transform.position.x, ActiveText.transform.position.y);

            if ((Arrow.transform.localPosition.y > Rt.localPosition.y + (Rt.sizeDelta.y / 3f)))
            {
                Vector3 newPos = Rt.localPosition;
                while (Arrow.transform.localPosition.y > newPos.y + (Rt.sizeDelta.y / 3f))
                {
                    newPos += new Vector3(0, 5);
                }

                Rt.localPosition = newPos;
            }

            if (Arrow.transform.localPosition.y < Rt.localPosition.y - (Rt.sizeDelta.y / 1.5f))
            {
                Vector3 newPos = Rt.localPosition;
                while (Arrow.transform.localPosition.y < newPos.y - (Rt.sizeDelta.y / 1.5f))
                {
                    newPos -= new Vector3(0, 5);
                }

                Rt.localPosition = newPos;
            }
        }

        public void DeselectInputField()
        {
            _caretBlink.gameObject.SetActive(false);
            ActiveText = null;
        }

        /// <summary>
        /// Unlike DeselectInputField, HiddeCaret and ShowCaret only toggle the caret and keep
        /// ActiveText.
        /// </summary>
        public void HiddeCaret()
        {
            _caretBlink.gameObject.SetActive(false);
        }

        public void ShowCaret()
        {
            _caretBlink.gameObject.SetActive(true);
        }

        public void ShowKeyboard()
        {
            gameObject.SetActive(true);
            Arrow.gameObject.SetActive(true);
        }

        public void HideKeyboard()
        {
            gameObject.SetActive(false);
            Arrow.gameObject.SetActive(false);
        }

        /// <summary>
        /// Appends n to the active field. Nothing happens while SumaVertical is moving or
        /// InitializeCoroutine is running, or while the keyboard or the field is locked. A full
        /// field still accepts the decimal separator alone. Each accepted append plays the key
        /// sound and raises OnNumberAdd.
        /// </summary>
        public void AddNumberToTextField(string n)
        {
            if ((SumaVertical != null && SumaVertical.IsMoving) || IsLocked || SumaVertical.InitializeCoroutine != null)
            {
                return;
            }

            if (ActiveText != null)
            {
                SquareKeyboardInput txt = ActiveText;

                if (txt != null && !txt.Locked && !_isNumericKeyboardlocked)
                {
                    if (!txt.IsInputFilled() || n == Definitions.Languages.DECIMAL_SEPARATOR)
                    {
                        txt.Tmp.text += n;
                        SoundManager.Instance.PlaySoundEffect(_keyEffect, 1, true);

                        OnNumberAdd?.Invoke(ActiveText);
                    }

                }
            }
        }

        public void EreaseLastNumberFromResult()
        {
            if (SumaVertical != null && SumaVertical.IsMoving)
            {
                return;
            }

            // An empty field raises OnFieldDeleted instead of erasing, and no sound plays in that
            // case.
            if (ActiveText != null && ActiveText.Tmp.text == "")
            {
                OnFieldDeleted?.Invoke(ActiveText);
            }
            else if (ActiveText != null && ActiveText.Rt != null && !_isNumericKeyboardlocked)
            {
                if (ActiveText.Tmp.text.Length > 0)
                {
                    // Only the last character is removed, so "125" becomes "12".
                    ActiveText.Tmp.text = ActiveText.Tmp.text.Remove(ActiveText.Tmp.text.Length - 1);
                    SoundManager.Instance.PlaySoundEffect(_keyEffect, 1, true);
                    OnNumberEreased?.Invoke(ActiveText);
                }
            }
        }

        /// <summary>
        /// Adds the decimal separator at most once per field. On an empty field, "0" and the
        /// separator go in as one string; because that string is not the separator alone, it is
        /// appended only if the field is not full.
        /// </summary>
        public void AddColon()
        {
            if (ActiveText == null)
            {
                return;
            }

            if (!ActiveText.Tmp.text.Contains(Definitions.Languages.DECIMAL_SEPARATOR))
            {
                if (ActiveText.Tmp.text == string.Empty)
                {
                    AddNumberToTextField("0" + Definitions.Languages.DECIMAL_SEPARATOR);
                }
                else
                {
                    AddNumberToTextField( Definitions.Languages.DECIMAL_SEPARATOR);
                }
            }
        }
        /// <summary>
        /// Operation buttons forward to SumaVertical only when it exists and is not moving. Suma
        /// passes the current field, while Resta passes nothing.
        /// </summary>
        public void Suma()
        {
            if (SumaVertical != null && !SumaVertical.IsMoving)
            {
                SumaVertical.Sumar(ActiveText);
            }
        }

        public void Resta()
        {
            if (SumaVertical != null && !SumaVertical.IsMoving)
            {
                SumaVertical.Restar();
            }
        }

        public void ResetOperation()
        {
            if (SumaVertical != null && !SumaVertical.IsMoving)
            {
                SumaVertical.ResetGadged();
            }
        }

        public void SwitchB10()
        {
            if (SumaVertical != null && !SumaVertical.IsMoving)
            {
                SumaVertical.SwitchB10();
            }
        }

        public void Result()
        {
            if (SumaVertical != null && !SumaVertical.IsMoving)
            {
                SumaVertical.Result();
            }
        }

        /// <summary>
        /// Sets the button's Image colour, its interactability and the visibility of its first
        /// child. The button therefore needs an Image component and at least one child.
        /// </summary>
        public void LockUnlockOperationButton(bool unlocked, Button btn)
        {
            if (unlocked)
            {
                btn.gameObject.GetComponent<Image>().color = _currentOperatorColor;
            }
            else
            {
                btn.gameObject.GetComponent<Image>().color = _lockedOperatorColor;
            }

            btn.interactable = unlocked;

            btn.gameObject.transform.GetChild(0).gameObject.SetActive(unlocked);
        }

        /// <summary>
        /// Digit keys, top row or keypad, go through the same AddNumberToTextField as the on-screen
        /// buttons. Comma and period count only while the comma button is interactable, and plus or
        /// minus only while their buttons are, so these keys follow the buttons' state.
        /// </summary>
        private void Update()
        {
            if (gameObject.activeSelf)
            {
                if (Input.GetKeyDown(KeyCode.Alpha0) || Input.GetKeyDown(KeyCode.Keypad0))
                {
                    AddNumberToTextField("0");
                }

                if (Input.GetKeyDown(KeyCode.Alpha1) || Input.GetKeyDown(KeyCode.Keypad1))
                {
                    AddNumberToTextField("1");
                }

                if (Input.GetKeyDown(KeyCode.Alpha2) || Input.GetKeyDown(KeyCode.Keypad2))
                {
                    AddNumberToTextField("2");
                }

                if (Input.GetKeyDown(KeyCode.Alpha3) || Input.GetKeyDown(KeyCode.Keypad3))
                {
                    AddNumberToTextField("3");
                }

                if (Input.GetKeyDown(KeyCode.Alpha4) || Input.GetKeyDown(KeyCode.Keypad4))
                {
                    AddNumberToTextField("4");
                }

                if (Input.GetKeyDown(KeyCode.Alpha5) || Input.GetKeyDown(KeyCode.Keypad5))
                {
                    AddNumberToTextField("5");
                }

                if (Input.GetKeyDown(KeyCode.Alpha6) || Input.GetKeyDown(KeyCode.Keypad6))
                {
                    AddNumberToTextField("6");
                }

                if (Input.GetKeyDown(KeyCode.Alpha7) || Input.GetKeyDown(KeyCode.Keypad7))
                {
                    AddNumberToTextField("7");
                }

                if (Input.GetKeyDown(KeyCode.Alpha8) || Input.GetKeyDown(KeyCode.Keypad8))
                {
                    AddNumberToTextField("8");
                }

                if (Input.GetKeyDown(KeyCode.Alpha9) || Input.GetKeyDown(KeyCode.Keypad9))
                {
                    AddNumberToTextField("9");
                }

                if (CommaBtn.IsInteractable())
                {
                    if (Input.GetKeyDown(KeyCode.Comma) || Input.GetKeyDown(KeyCode.Period) ||
                        Input.GetKeyDown(KeyCode.KeypadPeriod))
                    {
                        AddColon();
                    }
                }

                // Backspace is not gated by any button state.
                if (Input.GetKeyDown(KeyCode.Backspace))
                {
                    EreaseLastNumberFromResult();
                }

                if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus))
                {
                    if (_sumaBtn.interactable)
                        Suma();
                }

                if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus))
                {
                    if (_restaBtn.interactable)
                        Resta();
                }
            }
        }

        /// <summary>
        /// Only the first Lock hides the caret and locks the result button. Only the Unlock that
        /// brings the count back to zero shows the caret and unlocks it, so calls must be paired.
        /// </summary>
        public override void Lock()
        {
            LockingUsers++;

            if (LockingUsers == 1)
            {
                SetKeyboardLocked(true);
                ResultBtnController.Lock();
            }
        }

        public override void Unlock()
        {
            LockingUsers--;

            if (LockingUsers == 0)
            {
                SetKeyboardLocked(false);
                ResultBtnController.Unlock();
            }
        }

        /// <summary>
        /// Here locking only toggles the caret; AddNumberToTextField refuses typing separately
        /// through IsLocked.
        /// </summary>
        private void SetKeyboardLocked(bool isLocked)
        {
            _caretBlink.gameObject.SetActive(!isLocked);
        }
    }
}
