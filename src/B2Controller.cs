using UnityEngine;
using UnityEngine.UI;
using Core.Contents;
using System.Collections;

public class B2Controller : Applet
{
    #region variables
    // indica quants botons s'han de deshabilitar quan es demana l'ajut
    private const int NUM_BUTTONS_TO_DISSAPPEAR = 2;
    private const string STATEMENT_ID = "S673";

    // Definim l'estructura amb la que guardarem la informació de cada statement
    [SerializeField]
    private Statement[] _statements;
    [SerializeField]
    private Sprite _greyBg;

    [Header("Buttons")]
    // botons (ens ha de fer falta per la transició entre statements) 
    [SerializeField]
    private GameObject[] _buttonsObjects;
    [SerializeField]
    private Button[] _choiceButtons;

    // gestionem el color dels botons - mitjançant imatges -
    [SerializeField]
    private Image[] _buttonImages;
    [SerializeField]
    private Sprite _buttonCorrect;
    [SerializeField]
    private Sprite _buttonIncorrect;
    [SerializeField]
    private Sprite _buttonStandard;

    private bool _isReady;
    private bool _secondAttempt;

    // guardem una referència al statement que estem utilitzant per evitar haver de 
    // cridar moltes vegades l'array _statements[CurrentStatement]
    private Statement _currentStatementData;

    // guardarem la informació de la resposta correcta
    public int CurrentStatementAnswer
    {
        get
        {
            return _currentStatementData._statementAnswer;
        }
    }

    // guardarem una referència a la imatge sobre la que es dibuixa la bola de l'ombra
    public Image CurrentStatementShadowBallImage
    {
        get
        {
            return _currentStatementData.ShadowBallImage;
        }

        set
        {
            _currentStatementData.ShadowBallImage = value;
        }
    }
    #endregion

    #region mono

    private void Start()
    {
        base.OnInit();

        StatementTextComponent.AutoPlay = true;
        _isReady = true;
        _secondAttempt = false;

        UI.OnLockEvent += LockButtons;
        UI.OnUnlockEvent += UnlockButtons;

        LoadStatement();
    }

    #endregion

    #region input callbacks
    public void LockButtons()
    {
        for (int i = 0; i < _choiceButtons.Length; i++)
        {
            _choiceButtons[i].interactable = false;
        }
    }
    public void UnlockButtons()
    {
        for (int i = 0; i < _choiceButtons.Length; i++)
        {
            _choiceButtons[i].interactable = true;
        }
    }

    /// <summary>
    /// Funció que gestiona quina resposta és la triada per l'usuari i crida els mètodes corresponents per actualitzar l'estat de l'applet.
    /// Només executa aquesta funció si no està en funcionament encara per evitar problemes amb les Corroutines d'actualització de l'interfície
    /// </summary>
    /// <param name="buttonId">Id de la resposta escollida</param>
    public void ManageResult(int buttonId)
    {
        if (!_isReady || CurrentState == State.completed)
            return;

        StartCoroutine(ManageResultCoroutine(buttonId));
    }
    /// <summary>
    /// Coroutina per gestionar el resultat de la resposta. Executarà una animació des de la resposta seleccionada fins a la que és correcte passat un segon d'espera. 
    /// </summary>
    /// <param name="buttonId">El botó triat per l'usuari</param> 
    IEnumerator ManageResultCoroutine(int buttonId)
    {

        // Stopping the statement audio first keeps it from talking over the feedback that follows.
        StatementTextComponent.SoundTranslator.Stop();
        // _isReady stays false until the end of the coroutine, so ManageResult ignores further
        // clicks while feedback is running.
        _isReady = false;
        LockUI();

        // LastResult is set before the feedback delay so that OnSubmitButtonClick at the end reads
        // the result of this attempt.
        LastResult = IsInputCorrect(buttonId);

        if (LastResult)
        {
            // quan l'input de l'usuari és correcte pintem l'ombreta de la bola a la imatge corresponent
            // i posem el botó de color verd
            CurrentStatementShadowBallImage.sprite = _currentStatementData.ChoiceImages[buttonId].sprite;

            // The shadow ball copies the chosen image's rotation and gets unit scale, so the drawn
            // shadow lines up with the picked image.
            _currentStatementData.ShadowBall.transform.rotation = _currentStatementData.ChoiceImages[buttonId].transform.rotation;
            _currentStatementData.ShadowBall.transform.localScale = Vector3.one;
            _buttonImages[buttonId].sprite = _buttonCorrect;
        }
        else
        {
            _buttonImages[buttonId].sprite = _buttonIncorrect;
        }

        yield return new WaitForSeconds(1.5f);

        // On the second attempt (after the hint) a wrong answer also shows the correct choice for
        // 1.5 s before moving on, so a failed exercise takes about 3 s in all.
        if (_secondAttempt)
        {

            if (LastResult)
                yield return new WaitForSeconds(.5f);
            else
            {

                CurrentStatementShadowBallImage.sprite = _currentStatementData.ChoiceImages[CurrentStatementAnswer].sprite;
                _currentStatementData.ShadowBall.transform.rotation = _currentStatementData.ChoiceImages[CurrentStatementAnswer].transform.rotation;
                _currentStatementData.ShadowBall.transform.localScale = Vector3.one;
                _buttonImages[CurrentStatementAnswer].sprite = _buttonCorrect;
                yield return new WaitForSeconds(1.5f);

                _buttonImages[CurrentStatementAnswer].sprite = _buttonStandard;

            }
        }
        // Every path returns the clicked button to the standard sprite before the statement
        // advances, because the button objects are shared between statements.
        _buttonImages[buttonId].sprite = _buttonStandard;
       
        UnLockUI();

        // OnSubmitButtonClick runs only after the UI is unlocked. _isReady is set back afterwards,
        // so nothing can be clicked while the parent advances.
        base.OnSubmitButtonClick();
        _isReady = true;
    }

    /// <summary>
    /// Crida el métode del pare, amaga la infografia i les opcions de l'statement anterior i habilita les imatges i els botons que ha pogut haver deshabilitat amb l'ajut
    /// Quan sí que és el primer statement de l'applet, indica al motor de text el text de l'enunciat
    /// </summary>
    protected override void LoadStatement()
    {

        // The previous statement's data is only valid after the first load. This block hides that
        // statement and restores any buttons and images the hint disabled.
        if (!IsFirstStatement)
        {

            // This must run before base.LoadStatement changes CurrentStatement, because
            // _currentStatementData still refers to the old statement here.
            _currentStatementData.Figure.SetActive(false);
            _currentStatementData.Choices.SetActive(false);
            EnableAllImageChoices();
            EnableAllButtons();

            _secondAttempt = false;
        }

        base.LoadStatement();

        // The cached struct is read after base.LoadStatement has advanced CurrentStatement.
        // Statement is a struct, so this is a copy, but its fields are references to scene
        // objects.
        _currentStatementData = _statements[CurrentStatement];

        _currentStatementData.Figure.SetActive(true);
        
        _currentStatementData.Choices.SetActive(true);
        
        // The shadow ball image starts on the grey background each statement. The real sprite
        // appears only once an answer is shown.
        CurrentStatementShadowBallImage.sprite = _greyBg;

        if (IsFirstStatement)
            StatementTextComponent.Translator.SetImmediate(STATEMENT_ID, null);
    }
    /// <summary>
    /// Habilita totes les imatges del statement actual
    /// </summary>
    private void EnableAllImageChoices()
    {

        foreach (Image i in _currentStatementData.ChoiceImages)
        {
            i.enabled = true;
        }
    }
    /// <summary>
    /// Habilita tots els botons del statement actual
    /// </summary>
    private void EnableAllButtons()
    {

        foreach (GameObject go in _buttonsObjects)
        {
            go.SetActive(true);
        }
    }

    // comprova si l'usuari ha triat el botó correcte
    private bool IsInputCorrect(int choiceSelected)
    {
        return CurrentStatementAnswer == choiceSelected;
    }

    // deshabilita els últims botons equivocats que queden
    protected override void HelpAction(bool calledByHelper)
    {
        // The loop draws random indices until it has disabled NUM_BUTTONS_TO_DISSAPPEAR buttons,
        // skipping the correct one and any already disabled. With 3 buttons and 1 correct, only 2
        // can ever be disabled. The loop can only finish if at least that many wrong buttons are
        // still active.
        base.HelpAction(calledByHelper);

        // generem dos ints de manera aleatòria per saber quins dels botons desactivem
        // recordar que el número de la resposta és el mateix que el número del botó
        for (int i = 0, idButton; i < NUM_BUTTONS_TO_DISSAPPEAR; i++)
        {
            idButton = UnityEngine.Random.Range(0, _buttonsObjects.Length);

            // comprovem que el botó generat aleatòriament no sigui un botó correcte i que 
            // no hagin estat desactivat anteriorment. 
            if (CurrentStatementAnswer != idButton && IsButtonEnabled(idButton))
            {
                DisableButton(idButton);
            }
            else
            {
                if (CurrentStatementAnswer == idButton || !IsButtonEnabled(idButton))
                {
                    // Decrementing i retries the same slot, so the count only advances on a real
                    // disable.
                    i--; // en cas de que el botó generat sigui el correcte o estigui desactivat el botó repetim la generació aleatòria.
                }

            }

        }

        // After the hint the next answer counts as the second attempt, so a wrong answer then
        // reveals the correct choice.
        _secondAttempt = true;
    }
   
    private void DisableButton(int idButton)
    {
        _buttonsObjects[idButton].SetActive(false);
        // Button index and choice image index must match, because the same id hides both.
        _currentStatementData.ChoiceImages[idButton].enabled = false;
    }

    private  bool IsButtonEnabled(int idButton)
    {
        // activeSelf is used as the flag that a button is still available. It reads the object's
        // own active state, not its parents'.
        return _buttonsObjects[idButton].activeSelf;
    }
    #endregion


    #region auxiliar classes
    // Definim l'estructura dels statements - en aquest cas per cada statement ens farà falta el número del botó correcte, la imatge de la infografia amb l'ombra posicionada incorrectament i la imatge amb l'ombra posicionada correctament.
    // Utilitzem un struct per a la definició per passar com a paràmetre el número del botó, la imatge a desar i la posició de l'ombra d'una acció a una altra.
    [System.Serializable]
    private struct Statement
    {
        /// <summary>
        /// Index of the correct button. It is used directly as an index into ChoiceImages and
        /// _buttonImages.
        /// </summary>
        public int _statementAnswer;
        // Gameobject parent de la bola de l'ombra
        [SerializeField]
        private GameObject _shadowBall;
        // la imatge de la ombra
        [SerializeField]
        private Image _shadowBallImage;
        // el punter de la posició correcte
        [SerializeField]
        private GameObject _correctOption;
        // Cada imatge corresponent a cada botó
        [SerializeField]
        private Image[] _choiceImages;

        #region Figure and Choices game objects
        [SerializeField]
        private GameObject _figure;
        [SerializeField]
        private GameObject _choices;
        #endregion

        #region accessor functions
        public GameObject ShadowBall
        {
            get
            {
                return _shadowBall;
            }

            set
            {
                _shadowBall = value;
            }
        }

        public Image ShadowBallImage
        {
            get
            {
                return _shadowBallImage;
            }

            set
            {
                _shadowBallImage = value;
            }
        }

        public GameObject CorrectOption
        {
            get
            {
                return _correctOption;
            }

            set
            {
                _correctOption = value;
            }
        }

        public Image[] ChoiceImages
        {
            get
            {
                return _choiceImages;
            }

            set
            {
                _choiceImages = value;
            }
        }

        public GameObject Figure
        {
            get
            {
                return _figure;
            }

            set
            {
                _figure = value;
            }
        }

        public GameObject Choices
        {
            get
            {
                return _choices;
            }

            set
            {
                _choices = value;
            }
        }
        #endregion
    }
    #endregion
}
