/*
 * Runs a subtraction exercise: each statement gives two numbers, and the learner types their
 * difference. Start shuffles the pack's statements and loads the first one. LoadStatement hides
 * the help, colours a group of eggs for the first number at random and sets a counter to the
 * second number. HelpAction reveals that group, so the learner can break eggs one by one while the
 * counter falls to zero, leaving the eggs still whole as the answer.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using System.Collections.Generic;
using Core.Contents;
using Random = UnityEngine.Random;

public class A17Controller : Applet
{
    /// <summary>
    /// Packs that get the fixed interface configuration on each load.
    /// </summary>
    private readonly List<int> _infantilPacks = new()
    {
        3, 4, 5
    };

    [Serializable]
    private struct statement
    {
        public int _Num1;
        public int _Num2;
    }

    /// <summary>
    /// Only the slice from MinPackStatement to MaxPackStatement is shuffled and played.
    /// </summary>
    [SerializeField] private statement[] _statements;

    [SerializeField] private GameObject _helpEggsParent;
    [SerializeField] private GameObject _helpGameObject;

    [SerializeField] private TextMeshProUGUI _textNum1;
    [SerializeField] private TextMeshProUGUI _textNum2;

    [SerializeField] private TextMeshProUGUI _textResult;
    [SerializeField] private QuavezoInputField _textResultInput;
    [SerializeField] private GameObject _statementObject;
    [SerializeField] private Image _imageBoxResult;

    /// <summary>
    /// Index i is the layout for i+1 eggs. LoadStatement hides 20 entries, so the array needs at
    /// least 20.
    /// </summary>
    [SerializeField] private GameObject[] _eggHelps;
    [SerializeField] private TextMeshProUGUI _helpText;

    [Header("Sprites")]
    [SerializeField] private Sprite _ouTrencat1;
    [SerializeField] private Sprite _ouTrencat2;
    [SerializeField] private Sprite _ouTrencat3;

    [SerializeField] private Sprite _ouVerd;
    [SerializeField] private Sprite _ouRosa;
    [SerializeField] private Sprite _ouLila;
    [SerializeField] private Sprite _ouGroc;
    [SerializeField] private Sprite _ouBlau;

    [SerializeField] private Sprite _requadre;
    [SerializeField] private Sprite _requadreCorrecte;
    [SerializeField] private Sprite _requadreIncorrecte;

    [SerializeField] Contents.Motors.Shared.InterfaceReferences _interfaceReferences;
    readonly Contents.Motors.Shared.InterfaceConfiguration _interfaceConfiguration = new (false);
    public GameObject _handClickAnimation;

    private bool _isReady;
    private int _result = -1;
    private Image _image_aux_egg;
    /// <summary>
    /// _failed marks a wrong answer and _helpRequested a help press, whichever came first for the
    /// statement; each one blocks the other from being set.
    /// </summary>
    private bool _failed;
    private bool _helpRequested;
    private bool _hanCanviatSonsAjuda;
    public override void OnSubmitButtonClick()
    {
        if (!_isReady || CurrentState == State.completed || string.IsNullOrEmpty(_textResult.text)) return;

        // Disables the input field for 3 seconds while the feedback shows.
        StartCoroutine(LockInput());

        LastResult = IsInputOk();
        if (LastResult)
        {
            _imageBoxResult.sprite = _requadreCorrecte;
        }
        else
        {
            _imageBoxResult.sprite = _requadreIncorrecte;
            if (!_failed && !_helpRequested)
                _failed = true;
        }
        base.OnSubmitButtonClick();
    }

    /// <summary>
    /// numeroOu is a child index in the group for the first number. The remaining count is read
    /// back from the help text, and text that fails to parse counts as 0. At 0, or on an egg
    /// already broken, a tap changes nothing.
    /// </summary>
    public void OnEggSelected(int numeroOu)
    {
        int.TryParse(_helpText.text, out var currentCount);
        if (currentCount > 0)
        {
            _image_aux_egg = _eggHelps[_statements[CurrentStatement]._Num1 - 1].transform.GetChild(numeroOu).gameObject.GetComponent<Image>();
            if (_image_aux_egg.sprite != _ouTrencat1 && _image_aux_egg.sprite != _ouTrencat2 && _image_aux_egg.sprite != _ouTrencat3)//if the egg is not yet exploded
            {
                // Integer Random.Range excludes 4, so one of the three broken sprites is picked.
                int aleatori = Random.Range(1, 4);
                switch (aleatori)
                {
                    case 1:
                        _image_aux_egg.sprite = _ouTrencat1;
                        break;
                    case 2:
                        _image_aux_egg.sprite = _ouTrencat2;
                        break;
                    case 3:
                        _image_aux_egg.sprite = _ouTrencat3;
                        break;
                }
                currentCount--;
                _helpText.text = currentCount.ToString();
            }
        }
        // Any tap hides the hand hint.
        _handClickAnimation.SetActive(false);
    }

    private void Start()
    {
        OnInit();
        _isReady = true;
        Cursor.visible = true;
        Reshuffle(MinPackStatement, MaxPackStatement);
        LoadStatement();
    }

    private void Update()
    {
        // The submit button shows only while an answer is typed.
        SubmitButton.transform.gameObject.SetActive(_textResult.text.Length != 0);
    }

    /// <summary>
    /// Integer Random.Range excludes max, so slot i swaps with a random slot from i to max-1,
    /// touching only the pack's range.
    /// </summary>
    private void Reshuffle(int min, int max)
    {
        for (int i = min; i < max; i++)
        {
            statement _crtStatement = _statements[i];
            int random = Random.Range(i, max);
            _statements[i] = _statements[random];
            _statements[random] = _crtStatement;
        }
    }

    protected override void LoadStatement()
    {
        base.LoadStatement();

        if (_infantilPacks.Contains(CurrentPack))
        {
            _interfaceReferences.ApplyInterfaceConfiguration(_interfaceConfiguration);
        }

        _textResultInput.enabled = true;
        _textResultInput.Select();
        // Resets the statement panel that the help display moves down.
        _statementObject.transform.localPosition = Vector3.one;
        _handClickAnimation.SetActive(false);
        // For example, 7 and 3 give 4 with a counter of 3; after three breaks the counter shows 0
        // and four whole eggs remain.
        _result = _statements[CurrentStatement]._Num1 - _statements[CurrentStatement]._Num2;
        _textResult.text = "";
        _textNum1.text = _statements[CurrentStatement]._Num1.ToString();
        _textNum2.text = _statements[CurrentStatement]._Num2.ToString();
        _helpText.text = _statements[CurrentStatement]._Num2.ToString();
        _helpGameObject.SetActive(false);
        for (int i = 0; i < 20; i++)
            _eggHelps[i].SetActive(false);
        if (_statements[CurrentStatement]._Num1 != 0)
        {
            _eggHelps[_statements[CurrentStatement]._Num1 - 1].SetActive(true);
            for (int zz = 0; zz < _eggHelps[_statements[CurrentStatement]._Num1 - 1].transform.childCount; zz++)
            {
                _eggHelps[_statements[CurrentStatement]._Num1 - 1].transform.GetChild(zz).transform.gameObject.SetActive(true);
                _image_aux_egg = _eggHelps[_statements[CurrentStatement]._Num1 - 1].transform.GetChild(zz).transform.gameObject.GetComponent<Image>();
                // The range excludes 6, giving each egg one of colours 1 to 5.
                var _randomSprite = Random.Range(1, 6);
                switch (_randomSprite)
                {
                    case 1:
                        _image_aux_egg.sprite = _ouVerd;
                        break;
                    case 2:
                        _image_aux_egg.sprite = _ouRosa;
                        break;
                    case 3:
                        _image_aux_egg.sprite = _ouLila;
                        break;
                    case 4:
                        _image_aux_egg.sprite = _ouGroc;
                        break;
                    case 5:
                        _image_aux_egg.sprite = _ouBlau;
                        break;
                }
            }
        }


        // The help stays hidden until HelpAction runs.
        _helpEggsParent.SetActive(false);
        _failed = false;
        _helpRequested = false;

        StatementTextComponent.Translator.SetImmediate("S324");
        _imageBoxResult.sprite = _requadre;

        if (_hanCanviatSonsAjuda)
        {
            _hanCanviatSonsAjuda = false;
        }
        else
        {
            _hanCanviatSonsAjuda = false;
        }
    }

    private IEnumerator LockInput()
    {
        _textResultInput.enabled = false;
        yield return new WaitForSeconds(3f);
        _textResultInput.enabled = true;
    }

    private bool IsInputOk()
    {
        if (_textResult.text.Length > 0)
        {
            Int32.TryParse(_textResult.text, out int textResultParsed);
            if (textResultParsed == _result)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    

    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);

        // Help after a failure leaves _helpRequested false, which makes the display coroutine wait
        // an extra second first.
        if (!_failed && !_helpRequested)
        {
            _helpRequested = true;
        }

        StartCoroutine(DelayedTimeErrorShowEggs());
    }

    /// <summary>
    /// Keeps the applet busy while it shows the egg help with the hand hint, moves the statement
    /// down by 150 and plays a prompt. It waits for the prompt's clip length before unlocking.
    /// </summary>
    IEnumerator DelayedTimeErrorShowEggs()
    {
        LockUI();
        _isReady = false;
        if (!_helpRequested)
        {
            yield return new WaitForSeconds(1f);
        }

        _textResult.text = "";
        _helpEggsParent.SetActive(true);
        _helpGameObject.SetActive(true);
        _imageBoxResult.sprite = _requadre;
        _statementObject.transform.localPosition = new Vector3(0f, -150f, 0f);
        _handClickAnimation.SetActive(true);
        _hanCanviatSonsAjuda = true;

        StatementTextComponent.Translator.SetImmediate("S59");
        yield return new WaitForSeconds(StatementTextComponent.SoundTranslator.ClipsDuration);
        _isReady = true;
        UnLockUI();
    }

    IEnumerator DelayedTimeErrorShowEggsAjuda()
    {
        _isReady = false;

        _hanCanviatSonsAjuda = true;

        StatementTextComponent.SoundTranslator.Play();
        yield return new WaitForSeconds(StatementTextComponent.SoundTranslator.ClipsDuration);
        _isReady = true;
    }
}
