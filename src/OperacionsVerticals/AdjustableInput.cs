using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using OperacionsVerticals;
using Definitions;

namespace OperacionsVerticals
{
    /// <summary>
    /// One number box in a column operation. It sizes itself to its text and draws the number as
    /// base-ten blocks, one block row per place value.
    /// </summary>
    public class AdjustableInput : MonoBehaviour
    {

        #region Inspector fields
        [SerializeField]
        AdjustableinputBlock[] _b10Blocs;
        [SerializeField]
        SquareKeyboardInput _inputField;
        [SerializeField]
        GameObject _nextStepBtn;
        [SerializeField]
        Image _nextStepBtnImage;
        [SerializeField]
        GameObject _base10;
        [SerializeField]
        AdjustableInputGridController _gridController;
        [SerializeField]
        RectTransform _rt;
        [SerializeField]
        TextMeshProUGUI _input;
        [SerializeField]
        Sprite _arrowSprite;
        [SerializeField]
        Sprite _refreshSprite;
        [SerializeField]
        AudioClip _penSound;
        [SerializeField]
        AudioClip _clakSound;
        #endregion

        #region Private fields
        /// <summary>
        /// Only read when choosing the loop sound in SetB10WithAnimation, so that call always plays
        /// the click sound.
        /// </summary>
        bool _isCrossedMode;
        Vector3 _b10OriginPosition;
        IEnumerator _setB10PortantCoroutine;

        IEnumerator _setB10WithAnimationCoroutine;
        /// <summary>
        /// Holds the running animation and its sound loop so that HideB10 or a fresh
        /// SetB10WithAnimation can stop both together.
        /// </summary>
        List<IEnumerator> _stopCoroutines;
        bool[] _portantDigits;
        string _subtrahend;
        #endregion

        #region C# events
        public event UnityAction OnB10IsSet;                //Notificar altres objectes quan la gestió d'animacions ha finalitzat
        public event UnityAction OnB10SumaRestaStep1;       //Esdeveniment triggerat quan passem d'1 sola unitat a l'altre
        //Aquest esdeveniment s'haurà de concatenar amb totes les accions que es requereixin per motiu del pas 2 de B10

        public event UnityAction OnB10SumaRestaStep2;       //Esdeveniment triggerat quan s'ha de desactivar dels objectes de B10 la seva seleccio

        public event UnityAction DeactivateNextStepArrow;

        public event UnityAction ActivateNextStepArrow;

        public event UnityAction<AdjustableInput> OnDestroyed;

        //Aquest esdeveniment s'haurà de concatenar amb totes les accions que es requereixin per motiu del pas 2 de B10
        #endregion

        #region Properties
        public enum AnimationStates
        {
            Correct,
            Incorrect,
            Green,
            Blue,
            Red,
            Transparent,
        }

        public event UnityAction<bool> OnCorrectionAnimationEnded;

        /// <summary>
        /// Minimum box size; the box never shrinks below this.
        /// </summary>
        readonly Vector2 INITIAL_SIZE = new Vector2(111, 77);

        /// <summary>
        /// -1 before any B10 run. Step-by-step subtraction moves through 1-3 for the borrows, 4 for
        /// crossing out the subtrahend and 5 for reset. Operations 0, 1 and 3 only use 1 and 2.
        /// </summary>
        public int B10Step { get; set; } = -1;

        /// <summary>
        /// El camp d'entrada de text de la posició
        /// </summary>
        public SquareKeyboardInput InputField => _inputField;

        /// <summary>
        /// El text de la posició
        /// </summary>
        public TextMeshProUGUI Text => _input;

        public GameObject B10 => _base10;

        public bool IsStepByStepB10 { get; set; } //Determina si s'ha d'aplicar la B10 pas per pas

        public int Operation { get; set; } //Determina la posició actual en relació al grid d'operacions de l'activity

        public GameObject NextStepButton => _nextStepBtn;

        public AdjustableInputGridController GridController => _gridController;

        public AdjustableinputBlock[] B10Blocs => _b10Blocs;

        public RectTransform Rt => _rt;

        public bool FreeGadget { get; set; }

        public bool ResetOnNextState { get; set; }
        #endregion

        #region Monobehaviour
        void Start()
        {
            // Snaps to the parent before the B10 origin is cached, so B10PutInOriginPosition
            // returns to a consistent place.
            _rt.localPosition = Vector3.zero;

            _b10OriginPosition = B10.GetComponent<RectTransform>().localPosition;
            _stopCoroutines = new List<IEnumerator>();

            InputField.OnInputSizeUpdated += OnInputContentModified;
        }

        private void OnDestroy()
        {
            OnDestroyed?.Invoke(this);
            InputField.OnInputSizeUpdated -= OnInputContentModified;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Widens the box to fit the typed text. The width is the input width plus three text
        /// offsets, plus the absolute value of (x position + offset). Anything narrower than 111
        /// keeps the initial size.
        /// </summary>
        public void OnInputContentModified(SquareKeyboardInput input = null)
        {
            var targetInput = input != null ? input : InputField;
            // Forces a layout pass so sizeDelta reflects the text that was just entered before it
            // is measured.
            Canvas.ForceUpdateCanvases();
            Vector2 newSize = new Vector2(targetInput.Rt.sizeDelta.x + Mathf.Abs(targetInput.INITIAL_TEXT_OFFSET * 3) + Mathf.Abs(targetInput.Rt.anchoredPosition.x + Mathf.Abs(targetInput.INITIAL_TEXT_OFFSET)), _rt.sizeDelta.y);
            _rt.sizeDelta = newSize.x > INITIAL_SIZE.x ? newSize : INITIAL_SIZE;
        }

        /// <summary>
        /// Triggers an animation over the adjustable input component with the given state
        /// </summary>
        /// <param name="state">The animation that we want to play</param>
        public void PlayAnimation(AnimationStates state)
        {
            // The trigger name must match the Animator trigger exactly, so renaming an enum value
            // breaks its animation.
            GetComponent<Animator>().SetTrigger(state.ToString());
            IsAnimationState(state.ToString());
        }

        /// <summary>
        /// Checks if the given animation state is active
        /// </summary>
        /// <param name="state">The state that we want to check if is active</param>
        public bool IsAnimationState(string state)
        {
            return GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
        }

        /// <summary>
        /// Called by specific animation events
        /// </summary>
        /// <param name="result">The event value</param>
        public void AnimationEnded(int result){
            // Animation events pass 0 for a correct result; any other value reports incorrect.
            OnCorrectionAnimationEnded?.Invoke(result == 0 ? true : false);
        }

        /// <summary>
        /// Reset numeratiu by removing all B10 graphics
        /// </summary>
        public void ResetB10()
        {
            for (int i = 0; i < _b10Blocs.Length; i++)
            {
                for (int j = 0; j < _b10Blocs[i].Units.Count; j++)
                {
                    _b10Blocs[i].Units[j].ResetUnit();
                }
            }
        }

        /// <summary>
        /// Activates the B10 graphics by default depending on the given value. If no value is provided it uses the InputField.text
        /// </summary>
        /// <param name="value">The amount to be rendered wit the B10 graphics - Value has to to be between 1(4 digits) and 8(1 digit)</param>
        public void SetB10(string value = null)
        {
            string textValue = value == null ? Text.text : value;
            bool validValue = int.TryParse(textValue, out int i);
        
            if (IsStepByStepB10)
                B10Step = 1;

            // Clears the previous number first. Text that is not a number, or that has more than 4
            // digits, leaves the blocks empty or hidden.
            ResetB10();
            if (validValue)
            {
                if (textValue.Length > 4)
                {
                    B10.SetActive(false);
                }
                else
                {
                    B10.SetActive(true);
                    Color32 color = new Color32(221, 205, 011, 255);

                    // Digits are read from the right: block 3 is units, 2 tens, 1 hundreds, 0
                    // thousands. For "305", block 1 shows 3, block 2 shows 0 and block 3 shows 5.
                    if (textValue.Length == 4)
                    {
                        int unitsmilers = (int)char.GetNumericValue(textValue[textValue.Length - 4]);

                        for (int j = 0; j < unitsmilers; j++)
                        {
                            _b10Blocs[0].Units[j].gameObject.SetActive(true);
                            _b10Blocs[0].Units[j].gameObject.GetComponent<Image>().color = color;
                        }
                    }
                    
                    if (textValue.Length > 2)
                    {
                        int unitscents = (int)char.GetNumericValue(textValue[textValue.Length - 3]);

                        for (int j = 0; j < unitscents; j++)
                        {
                            _b10Blocs[1].Units[j].gameObject.SetActive(true);
                            _b10Blocs[1].Units[j].gameObject.GetComponent<Image>().color = color;
                        }
                    }

                    if (textValue.Length > 1)
                    {
                        int desenes = (int)char.GetNumericValue(textValue[textValue.Length - 2]);

                        for (int j = 0; j < desenes; j++)
                        {
                            _b10Blocs[2].Units[j].gameObject.SetActive(true);
                            _b10Blocs[2].Units[j].gameObject.GetComponent<Image>().color = color;
                        }
                    }

                    if (textValue.Length > 0)
                    {
                        int unitats = (int)char.GetNumericValue(textValue[textValue.Length - 1]);

                        for (int j = 0; j < unitats; j++)
                        {
                            _b10Blocs[3].Units[j].gameObject.SetActive(true);
                            _b10Blocs[3].Units[j].gameObject.GetComponent<Image>().color = color;
                        }
                    }
                }
            }

            // Fires even when nothing was drawn, so listeners always get the completion signal.
            OnB10IsSet?.Invoke(); //Invocarem el delegat per informar de que ha finalitzat l'animació
        }

        public void SetB10WithAnimation(bool crossed = false, string valueToRepresent = null)
        {
            // A non-null field means an animation is still running. Both it and its sound loop are
            // stopped before restarting, so two animations never fill the same blocks.
            if (_setB10WithAnimationCoroutine != null)
            {
                foreach (IEnumerator coroutine in _stopCoroutines) 
                {
                    StopCoroutine(coroutine);
                }

                _stopCoroutines.Clear();
            }

            if (IsStepByStepB10)
                B10Step = 1;

            _setB10WithAnimationCoroutine = SetB10WithAnimationsCoroutine(crossed, valueToRepresent);

            IEnumerator musicCoroutine = SoundCoroutine(_isCrossedMode ? _penSound : _clakSound);
            _stopCoroutines.Add(musicCoroutine);
            _stopCoroutines.Add(_setB10WithAnimationCoroutine);

            StartCoroutine(_setB10WithAnimationCoroutine);

            StartCoroutine(musicCoroutine);
        }

        IEnumerator SoundCoroutine(AudioClip clip)
        {
            // Loops the clip until the animation coroutine clears the field at its end, so the
            // sound stops with the animation.
            while (_setB10WithAnimationCoroutine != null)
            {
                SoundManager.Instance.PlaySoundEffect(clip, 1, true);
                yield return new WaitForSeconds(clip.length);
            }
        }

        /// <summary>
        /// Activates the B10 graphics by play-by-play animations, depending on the given value. If no value is provided it uses the InputField.text
        /// </summary>
        /// <param name="valueToRepresent">The amount to be rendered wit the B10 graphics - Value has to to be between 1(4 digits) and 8</param>
        IEnumerator SetB10WithAnimationsCoroutine(bool crossed = false, string valueToRepresent = null)
        {
            if (valueToRepresent == null)
            {
                valueToRepresent = Text.text;
            }
            if (DeactivateNextStepArrow != null && FreeGadget)
            {
                DeactivateNextStepArrow();
            }
            
            int value;
            bool validValue = int.TryParse(valueToRepresent, out value);

            if (validValue && valueToRepresent.Length <= 4)
            {
                B10.SetActive(true);

                if (valueToRepresent.Length == 4)
                {
                    int unitsmilers = (int)char.GetNumericValue(valueToRepresent[valueToRepresent.Length - 4]);

                    for (int i = 0; i < unitsmilers; i++)
                    {
                        // Crossed mode marks blocks that are already visible instead of revealing
                        // new ones, as when taking away the subtrahend.
                        if (crossed)
                        {
                            _b10Blocs[0].Units[i].CrossedImage.SetActive(true);
                        }
                        else
                        {
                            _b10Blocs[0].Units[i].gameObject.SetActive(true);
                        }
                        // 0.15 s per block gives the one-by-one appearance; a digit d takes d ×
                        // 0.15 s.
                        yield return new WaitForSeconds(0.15f);
                    }
                }

                if (valueToRepresent.Length > 2)
                {
                    int unitscents = (int)char.GetNumericValue(valueToRepresent[valueToRepresent.Length - 3]);

                    for (int i = 0; i < unitscents; i++)
                    {
                        if (crossed)
                        {
                            _b10Blocs[1].Units[i].CrossedImage.SetActive(true);
                        }
                        else
                        {
                            _b10Blocs[1].Units[i].gameObject.SetActive(true);
                        }
                        yield return new WaitForSeconds(0.15f);
                    }
                }

                if (valueToRepresent.Length > 1)
                {
                    int desenes = (int)char.GetNumericValue(valueToRepresent[valueToRepresent.Length - 2]);

                    for (int i = 0; i < desenes; i++)
                    {
                        if (crossed)
                        {
                            _b10Blocs[2].Units[i].CrossedImage.SetActive(true);
                        }
                        else
                        {
                            _b10Blocs[2].Units[i].gameObject.SetActive(true);
                        }
                        yield return new WaitForSeconds(0.15f);

                    }
                }

                if (valueToRepresent.Length > 0)
                {
                    int unitats = (int)char.GetNumericValue(valueToRepresent[valueToRepresent.Length - 1]);

                    for (int i = 0; i < unitats; i++)
                    {
                        if (crossed)
                        {
                            _b10Blocs[3].Units[i].CrossedImage.SetActive(true);
                        }
                        else
                        {
                            _b10Blocs[3].Units[i].gameObject.SetActive(true);
                        }
                        yield return new WaitForSeconds(0.15f);

                    }
                }
            }
            else
            {
                B10.SetActive(false);
            }

            if (ActivateNextStepArrow != null && FreeGadget)
            {
                ActivateNextStepArrow();
            }
            OnB10IsSet?.Invoke(); //Invocarem el delegat per informar de que ha finalitzat l'animació
            // Cleared last, which lets SoundCoroutine exit and tells SetB10WithAnimation that
            // nothing is left to stop.
            _setB10WithAnimationCoroutine = null;
        }

        /// <summary>
        /// Put the B10 gameobject to the initial position
        /// </summary>
        public void B10PutInOriginPosition()
        {
            B10.GetComponent<RectTransform>().localPosition = _b10OriginPosition;
        }

        /// <summary>
        /// Set B10 graphic portant flags and position
        /// </summary>
        /// <param name="portantDigits">The digits that have to portant in a given subtraction</param>
        /// <param name="subtrahend">The current subtraction </param>
        public void SetB10Portant(bool[] portantDigits, string subtrahend)
        {
            _portantDigits = portantDigits;
            _subtrahend = subtrahend; //Guardem el subtrahend per utilització futura

            // In step-by-step mode nothing runs now. It only stores the data and waits for
            // NextStep to advance one borrow at a time.
            if (IsStepByStepB10) //SI s'utilitza la B10 Pas per Pas 
            {
                B10Step = 1;
            }
            else 
            {
                if (_setB10PortantCoroutine != null)
                {
                    StopCoroutine(_setB10PortantCoroutine);
                }

                _setB10PortantCoroutine = SetB10PortantCoroutine(portantDigits, subtrahend);

                StartCoroutine(_setB10PortantCoroutine); //Estipularem el pas per pas al voltant dels 0.5 segons

            }
        }

        /// <summary>
        /// Coroutine that runs step by step the set of B10Units to cross depending on the digits that porten
        /// </summary>
        /// <param name="portantDigits">The digits that have to portant in a given subtraction</param>
        /// <param name="subtraend">The current subtraction </param>
        /// <returns></returns>

        IEnumerator SetB10PortantCoroutine(bool[] portantDigits, string subtraend)
        {
                bool unitatsPortants = portantDigits[portantDigits.Length - 1];
                bool desenesPortants = portantDigits.Length > 1 ? portantDigits[portantDigits.Length - 2] : false;
                bool centsPortants = portantDigits.Length > 2 ? portantDigits[portantDigits.Length - 3] : false;
                
                if (IsStepByStepB10 && DeactivateNextStepArrow != null && FreeGadget) //If the animation requieres the arrow to be deactivated
                {
                    DeactivateNextStepArrow();
                }
            
            if ((IsStepByStepB10 == false) || (IsStepByStepB10 && B10Step == 1))
            {
                if (IsStepByStepB10 && !centsPortants)
                    B10Step = 2;
                if (centsPortants) //SI portem nomes els cents pasem
                {
                    // Needs at least 4 digits in Text. The crossed block is the last thousands
                    // block, index digit-1.
                    int index1 = (int)char.GetNumericValue(Text.text[Text.text.Length - 4]);
                    B10Blocs[0].Units[index1 - 1].CrossedImage.SetActive(true); //Activem la cruzeta que indica que portem
                    B10Blocs[0].Units[index1 - 1].gameObject.GetComponent<Image>().color = new Color32(231, 171, 229, 255); //El coloram de color lila per indicar que portem

                    int braces = (int)char.GetNumericValue(Text.text[Text.text.Length - 3]);

                    for (int i = braces; i < braces + 10; i++) //Realitzam el procediment amb unes animacions estipulades per desprentjar l'usuari
                    {
                        B10Blocs[1].Units[i].gameObject.SetActive(true);
                        B10Blocs[1].Units[i].gameObject.GetComponent<Image>().color = new Color32(231, 171, 229, 255);
                        SoundManager.Instance.PlaySoundEffect(_clakSound, 1, true);
                        yield return new WaitForSeconds(0.15f);
                    }
                }
            }
            
            //Repetirem l'operació per totes les potències del 10

            if ((IsStepByStepB10 == false) || (IsStepByStepB10 && B10Step == 2))
            {
                if (IsStepByStepB10 && !desenesPortants)
                    B10Step = 3;

                if (desenesPortants) //Podem portar unitats i desenes
                {
                    int index2 = (int)char.GetNumericValue(Text.text[Text.text.Length - 3]);

                    // Once hundreds have lent 10 blocks to this row, its last block sits 10
                    // further on. Example: 3 tens plus 10 gives block index 12.
                    if (centsPortants) //Si hi ha els 100 que porten, haurem de substraure al portant els 10 dels 100 per obtenir on s'ha de posar la cruzeta
                    {
                        index2 += 10;
                    }

                    B10Blocs[1].Units[index2 - 1].CrossedImage.SetActive(true);
                    B10Blocs[1].Units[index2 - 1].gameObject.GetComponent<Image>().color = new Color32(255, 159, 0, 255);

                    int braces = (int)char.GetNumericValue(Text.text[Text.text.Length - 2]);

                    for (int i = braces; i < braces + 10; i++)
                    {
                        B10Blocs[2].Units[i].gameObject.SetActive(true);
                        B10Blocs[2].Units[i].gameObject.GetComponent<Image>().color = new Color32(255, 159, 0, 255);
                        SoundManager.Instance.PlaySoundEffect(_clakSound, 1, true);
                        yield return new WaitForSeconds(0.15f);
                    }
                }
            }
            
            if ((IsStepByStepB10 == false) || (IsStepByStepB10 && B10Step == 3))
            {
                if (unitatsPortants) //Podem portar unitats, desenes i centes -> lògic
                {
                    int index3 = (int)char.GetNumericValue(Text.text[Text.text.Length - 2]);

                    if (desenesPortants) //Mateix raonament que amb els portants de les unitats
                    {
                        index3 += 10; 
                    }

                    B10Blocs[2].Units[index3 - 1].CrossedImage.SetActive(true);

                    // The cross above runs first and uses index3-1 without this check, so a zero
                    // tens digit with no prior borrow fails before this line.
                    if (index3 > 0)
                    {
                        B10Blocs[2].Units[index3 - 1].gameObject.GetComponent<Image>().color = new Color32(000, 174, 239, 255);
                    }

                    int braces = (int)char.GetNumericValue(Text.text[Text.text.Length - 1]);

                    for (int i = braces; i < braces + 10; i++)
                    {
                        B10Blocs[3].Units[i].gameObject.SetActive(true);
                        B10Blocs[3].Units[i].gameObject.GetComponent<Image>().color = new Color32(000, 174, 239, 255);
                        SoundManager.Instance.PlaySoundEffect(_clakSound, 1, true);
                        yield return new WaitForSeconds(0.15f);
                    }
                }
            }

            if (IsStepByStepB10)
            {
                if (ActivateNextStepArrow != null && FreeGadget)
                {
                    ActivateNextStepArrow();
                }
                // Moves past the stage that just ran. After units, B10Step is 4, which makes
                // NextStep cross out the subtrahend.
                B10Step++;
            }

            _setB10PortantCoroutine = null;
            OnB10IsSet?.Invoke(); //Invocarem el delegat per informar de que ha finalitzat l'animació
            yield return null;

        }

        /// <summary>
        /// Make the b10 graphic bigger
        /// </summary>
        public void B10RestaScale()
        {
            B10.GetComponent<RectTransform>().localScale = new Vector3(1.5f, 1.5f, 1.5f);
        }

        /// <summary>
        /// Make the b10 graphic little or normal size
        /// </summary>
        public void B10SumaScale()
        {
            B10.GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1);
        }

        /// <summary>
        /// Disable B10 graphic
        /// </summary>
        public void HideB10()
        {
            if (_stopCoroutines != null)
            {
                foreach (IEnumerator coroutine in _stopCoroutines)
                {
                    StopCoroutine(coroutine);
                }

                _stopCoroutines.Clear();

            }

            B10.SetActive(false);
        }

        /// <summary>
        /// Restore the B10 visibility
        /// </summary>
        public void ShowB10()
        {
            B10.SetActive(true);
        }

        /// <summary>
        /// Runs the da help depending the helpActive value for initial portants subtraction
        /// </summary>
        /// <param name="portantDigits">An array that represents wich digits porten in the given subtraction</param>
        /// <param name="subtrahend">The subtraction itself</param>
        /// <param name="help">The value that indicates which help option have to be executed depending the current activity state</param>
        public void Help_RestaPortant(bool[] portantDigits, string subtrahend, int help)
        {
            if (help == 2)
            {
                _portantDigits = portantDigits;
                // Help level 2 plays every borrow in one go, not waiting for the next-step button.
                IsStepByStepB10 = false; //Active step by step now is false
                _subtrahend = subtrahend; //Guardem el subtrahend per utilització futura

                B10Step = 1;

                StartCoroutine(Help2_RestaPortant_Coroutine());
            }
            else if (help == 3)
            {
                B10.SetActive(true);
                SetB10WithAnimation(true, subtrahend);
            }
        }

        IEnumerator Help2_RestaPortant_Coroutine()
        {
            if (_setB10PortantCoroutine != null)
            {
                StopCoroutine(_setB10PortantCoroutine);
            }

            _setB10PortantCoroutine = SetB10PortantCoroutine(_portantDigits, _subtrahend);

            yield return StartCoroutine(_setB10PortantCoroutine);
        }

        /// <summary>
        /// Takes de B10Step value and run the corresponding coroutine to continue animating as indicates the requiered steps
        /// It also changes the imafe on the next step button
        /// </summary>
        public void NextStep()
        {
            StartCoroutine(NextStepCoroutine());
        }

        IEnumerator NextStepCoroutine()
        {
            int currentB10Step;

            // Operation 0 and 1 toggle between the two steps. Operation 2 runs subtraction
            // borrows, then the crossing out, then the reset. Operation 3 hides the button and
            // either resets or advances.
            switch (Operation)
            {
                case 0:
                case 1:
                    currentB10Step = B10Step;
                    if ((currentB10Step == 0 || currentB10Step == 1) && (OnB10SumaRestaStep1 != null))
                    {
                        OnB10SumaRestaStep1();
                        B10Step = 2;
                        SetArrowToRefreshStepSprite();
                    }
                    else if ((currentB10Step == 2) && (OnB10SumaRestaStep2 != null))
                    {
                        OnB10SumaRestaStep2();
                        B10Step = 1;
                        SetArrowToNextStepSprite();
                    }
                    break;
                case 2:
                    currentB10Step = B10Step;
                    if ((currentB10Step == 1)||(currentB10Step == 2)||(currentB10Step == 3))
                    {
                        if (_setB10PortantCoroutine != null)
                        {
                            StopCoroutine(_setB10PortantCoroutine);
                        }

                        _setB10PortantCoroutine = SetB10PortantCoroutine(_portantDigits, _subtrahend);

                        yield return StartCoroutine(_setB10PortantCoroutine);

                        SetArrowToNextStepSprite();

                        // When the units column needs no borrow, the crossing out starts right
                        // away so the user does not press an extra time.
                        if (B10Step == 4 && _portantDigits[_portantDigits.Length-1] == false)
                        {
                            SetB10WithAnimation(true, _subtrahend);
                            B10Step = 5;
                            SetArrowToRefreshStepSprite();
                        }
                    }
                    else if (currentB10Step == 4)
                    {
                        SetB10WithAnimation(true, _subtrahend);
                        B10Step = 5;
                        SetArrowToRefreshStepSprite();
                    }
                    else if(currentB10Step == 5)
                    {
                        if (OnB10SumaRestaStep2 != null)
                        {
                            OnB10SumaRestaStep2();
                            B10Step = 1;
                            SetArrowToNextStepSprite();
                        }
                    }
                    break;
                
                case 3: //Special cases for the grid interactive
                    NextStepButton.SetActive(false);

                    if (ResetOnNextState)
                    {
                        if (OnB10SumaRestaStep2 != null)
                        {
                            B10Step = 1;
                            OnB10SumaRestaStep2();
                            ResetOnNextState = false;
                            SetArrowToNextStepSprite();
                        }
                    }
                    else
                    {
                        if (OnB10SumaRestaStep1 != null)
                            OnB10SumaRestaStep1();
                        B10Step = 2;
                    }
                    break;
            }
        }

        /// <summary>
        /// Changes the imafe on the next step button to the determined arrow
        /// </summary>
        public void SetArrowToNextStepSprite()
        {
            _nextStepBtnImage.sprite = _arrowSprite;
        }

        /// <summary>
        /// Changes the imafe on the next step button to the determined refresh symbol
        /// </summary>
        public void SetArrowToRefreshStepSprite()
        {
            _nextStepBtnImage.sprite = _refreshSprite;
        }

        /// <summary>
        /// Activates/Deactivates the next step button depending on the given value
        /// </summary>
        /// <param name="state">The state to set the button</param>
        public void ShowNextStepArrow(bool state)
        {
            // The button only appears in step-by-step mode.
            if (IsStepByStepB10)
            {
                _nextStepBtn.SetActive(state);
            }
        }
        #endregion
    }
}
