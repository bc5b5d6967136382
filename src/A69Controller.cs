/*
 * Runs one multiplication exercise in which a product and its two factors are shown in three boxes
 * and some of them are blanked for the player to fill in. Start initialises the applet, builds the
 * first statement and hooks every box's edit event to the submit-button check. LoadStatement draws
 * the factors from the current pack, fills all boxes, hides a chosen subset and stores the help
 * parameters on the pack. Submitting compares the product of boxes 1 and 2 with box 0 and colours
 * the editable boxes. HelpAction clears the editable boxes and shows the first or second help for
 * the current step.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI.Others;
using UnityEngine;
using Utils;

/// <summary>
/// Clase controladora de la aplicación A69.
/// </summary>
public class A69Controller : Applet
{
    #region Consts

    private const string STATEMENT_ID = "S3980";

    #endregion

    #region Fields and Properties

    #region Serialized Fields

    /// <summary>
    /// One entry per pack, indexed by the inherited CurrentPack.
    /// </summary>
    [Space, SerializeField] private A69PackInfo[] _packsInfo;

    /// <summary>
    /// Text colour for the boxes whose value is given and not editable.
    /// </summary>
    [Space, SerializeField] private Color _notInteractableTextColor;

    /// <summary>
    /// Index 0 holds the product and indices 1 and 2 hold the two factors; every method relies on
    /// this order.
    /// </summary>
    [SerializeField] private MultiplicativeBoxInput[] _multiplicativeBoxInputs;

    /// <summary>
    /// Receives the ball objects drawn by the second help of a Balls pack.
    /// </summary>
    [SerializeField] private UnityEngine.UI.GridLayoutGroup _ballsContainer;
    [SerializeField] private GameObject _ballPrefab;
    #endregion

    #region Private and Protected Fields

    private int[] _factors;

    /// <summary>
    /// Font size per number of digits in the product box; only one to four digits have an entry, so
    /// pack ranges must keep the product below 10000.
    /// </summary>
    private Dictionary<int, int> _sizeInputFieldText = new Dictionary<int, int>()
    {
        { 1, 160 },
        { 2, 160 },
        { 3, 130 },
        { 4, 100 }
    };

    /// <summary>
    /// Cached so each submit reuses the same half-second delay before the UI is unlocked.
    /// </summary>
    private WaitForSeconds _lockWaitTime = new WaitForSeconds(.5f);

    #endregion

    #region Public Properties

    public A69PackInfo CurrentPackInfo => _packsInfo[CurrentPack];

    #endregion

    #endregion

    #region Methods

    #region Unity Methods

    private void Start()
    {
        // OnInit runs before the first statement is loaded.
        OnInit();
        LoadStatement();
        // Hidden until every editable box has text.
        SubmitButton.gameObject.SetActive(false);
        for (int i = 0; i < _multiplicativeBoxInputs.Length; i++)
        {
            _multiplicativeBoxInputs[i].InputField.OnValueIsModifiedEvent.AddListener(ManageSubmitButtonInteractable);
        }
    }

    private void OnDestroy()
    {
        for (int i = 0; i < _multiplicativeBoxInputs.Length; i++)
        {
            _multiplicativeBoxInputs[i].InputField.OnValueIsModifiedEvent.RemoveListener(ManageSubmitButtonInteractable);
        }
    }

    #endregion

    #region Submit Button Methods

    /// <summary>
    /// Shows the submit button only when every editable box is non-empty; when no box is editable,
    /// the button keeps its current state.
    /// </summary>
    private void ManageSubmitButtonInteractable(string text)
    {
        bool anyInteractable = false;
        bool allFilled = true;
        for (int i = 0; i < _multiplicativeBoxInputs.Length; i++)
        {
            if (_multiplicativeBoxInputs[i].InputField.interactable)
            {
                anyInteractable = true;
                if (string.IsNullOrEmpty(_multiplicativeBoxInputs[i].InputField.Text))
                {
                    allFilled = false;
                }
            }
        }

        if (anyInteractable)
        {
            SubmitButton.gameObject.SetActive(allFilled);
        }
    }

    /// <summary>
    /// Llamado por el botón submit.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        // Ignores clicks while the button is hidden.
        if (!SubmitButton.isActiveAndEnabled)
        {
            return;
        }
        StartCoroutine(ManageResultCoroutine());
    }

    /// <summary>
    /// Locks the UI, stores the result, paints only the editable boxes green or red, runs the base
    /// submit handling, then unlocks after the cached delay.
    /// </summary>
    private IEnumerator ManageResultCoroutine()
    {
        LockUI();
        LastResult = IsInputCorrect();

        for (int i = 0; i < _multiplicativeBoxInputs.Length; i++)
        {
            if (_multiplicativeBoxInputs[i].InputField.interactable)
            {
                _multiplicativeBoxInputs[i].Image.color = LastResult ? Color.green : Color.red;
            }
        }

        base.OnSubmitButtonClick();
        yield return _lockWaitTime;
        UnLockUI();
    }

    #endregion

    #region Statement and Pack Initilization Methods

    protected override void LoadStatement()
    {
        // The first statement has no balls and no typed values to clear.
        if (!IsFirstStatement)
        {
            CleanStatement();
        }

        base.LoadStatement();

        StatementTextComponent.Translator.SetImmediate(STATEMENT_ID);

        // Unity's integer Random.Range excludes its maximum, so each factor lies in MinFactor to
        // MaxFactor - 1.
        _factors = new int[]
        {
            Random.Range(CurrentPackInfo.MinFactor, CurrentPackInfo.MaxFactor),
            Random.Range(CurrentPackInfo.MinFactor, CurrentPackInfo.MaxFactor)
        };

        // Example: factors 3 and 4 with multipliers 10 and 1 give 120, so box 0 shows "120", box 1
        // "30" and box 2 "4", and the three-digit product gets font size 130.
        int result = _factors[0] * CurrentPackInfo.FirstFactorMultiplier * _factors[1] * CurrentPackInfo.SecondFactorMultiplier;

        _multiplicativeBoxInputs[0].InputField.Text = UtilFunctions.NumberToString(result);
        _multiplicativeBoxInputs[0].InputField.MaxCharacters = UtilFunctions.CountDigitsOfNumber(result);
        _multiplicativeBoxInputs[0].InputField.AttachedText.fontSize = _sizeInputFieldText[_multiplicativeBoxInputs[0].InputField.MaxCharacters];
        _multiplicativeBoxInputs[1].InputField.Text = UtilFunctions.NumberToString(_factors[0] * CurrentPackInfo.FirstFactorMultiplier);
        _multiplicativeBoxInputs[2].InputField.Text = UtilFunctions.NumberToString(_factors[1] * CurrentPackInfo.SecondFactorMultiplier);

        // Indices of the boxes the player must fill: a random distinct subset of
        // RandomHiddenInputs entries from HiddenInputs, or all of HiddenInputs.
        List<int> hiddenInputs = new List<int>();

        if (CurrentPackInfo.HideRandomInputs)
        {
            int iterations = 0;
            while (iterations < CurrentPackInfo.RandomHiddenInputs)
            {
                int hiddenInput = CurrentPackInfo.HiddenInputs[Random.Range(0, CurrentPackInfo.HiddenInputs.Length)];
                if (hiddenInputs.Contains(hiddenInput))
                {
                    // A repeated pick does not count, so the loop keeps drawing until that many
                    // distinct indices are chosen.
                    continue;
                }

                hiddenInputs.Add(hiddenInput);
                iterations++;
            }
        }
        else
        {
            foreach (int inputIndex in CurrentPackInfo.HiddenInputs)
            {
                hiddenInputs.Add(inputIndex);
            }
        }

        for (int i = 0; i < _multiplicativeBoxInputs.Length; i++)
        {
            if (hiddenInputs.Contains(i))
            {
                // Hidden boxes are cleared and made editable; the others keep the values written
                // above and are greyed out.
                _multiplicativeBoxInputs[i].InputField.AttachedText.color = Color.black;
                _multiplicativeBoxInputs[i].InputField.Text = "";
                _multiplicativeBoxInputs[i].InputField.interactable = true;
            }
            else
            {
                _multiplicativeBoxInputs[i].InputField.AttachedText.color = _notInteractableTextColor;
                _multiplicativeBoxInputs[i].InputField.interactable = false;
            }
        }

        SelectFirstInputField();
        SetupHelpParameters();
    }

    /// <summary>
    /// Builds the help parameters from the just-generated values and stores them on the current
    /// pack for HelpAction. The first help gets the product. For the second help, Balls and Regular
    /// also get the product; Product gets both raw factors when the product is hidden, otherwise
    /// the factor whose box is shown plus the product, each with at most two trailing zeros
    /// removed.
    /// </summary>
    private void SetupHelpParameters()
    {
        List<string> helpParameters = new List<string>();
        if (CurrentPackInfo.FirstHelpIdHasParameters)
        {
            helpParameters.Add(TextTranslator.ValueToId(int.Parse(_multiplicativeBoxInputs[0].InputField.Text)));
            _packsInfo[CurrentPack].FirstHelpIdParameters = helpParameters;
        }

        if (!CurrentPackInfo.SecondHelpIdHasParameters)
        {
            return;
        }

        helpParameters = new List<string>();
        switch (CurrentPackInfo.CurrentHelpType)
        {
            case A69PackInfo.HelpType.Balls:
            case A69PackInfo.HelpType.Regular:
                helpParameters.Add(TextTranslator.ValueToId(int.Parse(_multiplicativeBoxInputs[0].InputField.Text)));
                break;
            case A69PackInfo.HelpType.Product:
                if (_multiplicativeBoxInputs[0].InputField.interactable)
                {
                    helpParameters.Add(TextTranslator.ValueToId(TenDivisor(_factors[0], 2)));
                    helpParameters.Add(TextTranslator.ValueToId(TenDivisor(_factors[1], 2)));
                }
                else
                {
                    // If box 1 is editable, the shown factor is the one in box 2, which is
                    // _factors[1].
                    int notInteractableFactorIndex = _multiplicativeBoxInputs[1].InputField.interactable ? 1 : 0;
                    string helpParam1 = TextTranslator.ValueToId(TenDivisor(_factors[notInteractableFactorIndex], 2));
                    helpParameters.Add(helpParam1);
                    int totalResult = int.Parse(_multiplicativeBoxInputs[0].InputField.Text);
                    string helpParam2 = TextTranslator.ValueToId(TenDivisor(totalResult, 2));
                    helpParameters.Add(helpParam2);
                }
                break;
        }

        _packsInfo[CurrentPack].SecondHelpIdParameters = helpParameters;
    }

    private void CleanStatement()
    {
        // Removes the balls drawn by a previous second help.
        foreach (Transform t in _ballsContainer.transform)
        {
            Destroy(t.gameObject);
        }

        ResetMultiplicationBox();
    }

    #endregion

    #region Input Checker

    /// <summary>
    /// Non-editable boxes still hold their generated values, so only the typed numbers can make
    /// this false.
    /// </summary>
    private bool IsInputCorrect()
    {
        return (int.Parse(_multiplicativeBoxInputs[1].InputField.Text) * int.Parse(_multiplicativeBoxInputs[2].InputField.Text) ==
            int.Parse(_multiplicativeBoxInputs[0].InputField.Text));
    }

    #endregion

    #region Help Methods

    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);

        // Clears the player's entries before each help is shown.
        ResetMultiplicationBox();

        switch (CurrentStep)
        {
            case 1:
                HelpComponent.ShowHelpText(CurrentPackInfo.FirstHelpId, CurrentPackInfo.FirstHelpIdParameters?.ToArray(), UIBaffle.BaffleType.horizontal, null, 0, true);
                break;
            case 2:
                SecondHelpActionManager();
                break;
        }

        SelectFirstInputField();
    }

    /// <summary>
    /// Muestra la segunda ayuda según el tipo de ayuda del pack.
    /// </summary>
    private void SecondHelpActionManager()
    {
        switch (CurrentPackInfo.CurrentHelpType)
        {
            case A69PackInfo.HelpType.Balls:
                // Draws one ball per unit of the raw product in a grid with one row per first
                // factor: factors 3 and 4 give three rows and 12 balls.
                HelpComponent.ShowHelpText(CurrentPackInfo.SecondHelpId[0], null, UIBaffle.BaffleType.vertical, null, 0, true);
                _ballsContainer.gameObject.SetActive(true);
                _ballsContainer.constraint = UnityEngine.UI.GridLayoutGroup.Constraint.FixedRowCount;
                _ballsContainer.constraintCount = _factors[0];
                // The prefab is switched on only while cloning so the copies start active.
                _ballPrefab.SetActive(true);
                for (int i = 0; i < _factors[0] * _factors[1]; i++)
                {
                    Instantiate(_ballPrefab, _ballsContainer.transform, false);
                }
                _ballPrefab.SetActive(false);
                break;
            case A69PackInfo.HelpType.Product:
                // Index 0 is the help for a hidden product and index 1 the help for a hidden
                // factor, matching the parameters built in SetupHelpParameters.
                int currentHelp = _multiplicativeBoxInputs[0].InputField.interactable ? 0 : 1;
                HelpComponent.ShowHelpText(CurrentPackInfo.SecondHelpId[currentHelp], CurrentPackInfo.SecondHelpIdParameters?.ToArray(), UIBaffle.BaffleType.horizontal, null, 0, true);
                break;
            case A69PackInfo.HelpType.Regular:
                HelpComponent.ShowHelpText(CurrentPackInfo.SecondHelpId[0], CurrentPackInfo.SecondHelpIdParameters?.ToArray(), UIBaffle.BaffleType.horizontal, null, 0, true);
                break;
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Clears and whitens only the editable boxes, so given values stay visible.
    /// </summary>
    private void ResetMultiplicationBox()
    {
        for (int i = 0; i < _multiplicativeBoxInputs.Length; i++)
        {
            if (_multiplicativeBoxInputs[i].InputField.interactable)
            {
                _multiplicativeBoxInputs[i].Image.color = Color.white;
                _multiplicativeBoxInputs[i].InputField.Text = "";
            }
        }
    }

    /// <summary>
    /// Removes trailing zeros, at most maxIterations of them, or without limit when it is -1:
    /// TenDivisor(3000, 2) returns 30 and TenDivisor(45, 2) returns 45.
    /// </summary>
    private int TenDivisor(int number, int maxIterations = -1)
    {
        while (number % 10 == 0 && (maxIterations == -1 || maxIterations > 0))
        {
            number /= 10;
            maxIterations--;
        }

        return number;
    }

    /// <summary>
    /// Gives focus to the first editable box in index order, starting at the product.
    /// </summary>
    private void SelectFirstInputField()
    {
        for (int i = 0; i < _multiplicativeBoxInputs.Length; i++)
        {
            if (_multiplicativeBoxInputs[i].InputField.interactable)
            {
                _multiplicativeBoxInputs[i].InputField.ManualSelect();
                return;
            }
        }
    }

    #endregion

    #endregion

    #region Sub Classes

    /// <summary>
    /// Pairs a box's input field with the image that is tinted on submit and reset.
    /// </summary>
    [System.Serializable]
    public struct MultiplicativeBoxInput
    {
        #region Serialized fields

        [SerializeField] private QuavezoInputField _inputField;
        [SerializeField] private UnityEngine.UI.Image _image;

        #endregion

        #region Properties

        public QuavezoInputField InputField => _inputField;
        public UnityEngine.UI.Image Image => _image;

        #endregion
    }

    #endregion
}
