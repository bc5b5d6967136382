/*
 * Runs an addition exercise. Each statement supplies two numbers, and the learner types their sum.
 * On some packs, or after help, egg groups for both addends appear, and eggs can be dragged onto a
 * plate to build the sum. Start finds the egg groups by name, shuffles the pack's statements and
 * loads the first one, and LoadStatement resets groups, flags and layout for each statement.
 * OnEggSelected and OnEggDeselected bracket each drag, and Update moves the egg between them.
 * OnSubmitButtonClick and HelpAction share the failure and help flags that decide the next level
 * of help, from showing eggs to letting them move.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MyBox;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Core.Contents;
public class A16Controller : Applet
{
    /// <summary>
    /// Packs listed here show the eggs from the start of each statement, but the eggs cannot be
    /// moved.
    /// </summary>
    private readonly List<int> _showFirstHelpAction = new()
    {
        5
    };
    /// <summary>
    /// Packs listed here start each statement with eggs shown and movable, as if the first help had
    /// already been asked.
    /// </summary>
    private readonly List<int> _showSecondHelpAction = new()
    {
        3, 4
    };

    /// <summary>
    /// One exercise holds the two addends. LoadStatement picks a group of up to 10 eggs by each
    /// addend and a group of up to 20 by their sum, so each value must stay within 0 to 10.
    /// </summary>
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
    [SerializeField] private Transform _auxHN;
    [SerializeField] private Image _imageBoxResult;

    [Header("Enunciats")]
    [SerializeField] private GameObject _arrow;

    [SerializeField] private Sprite _textBoxCorrectSprite;
    [SerializeField] private Sprite _textBoxIncorrectSprite;

    [Header("Egg sprites")]
    [SerializeField] private Sprite _ouVerdSpite;
    [SerializeField] private Sprite _ouRosaSprite;
    [SerializeField] private Sprite _ouLilaSprite;
    [SerializeField] private Sprite _ouGrocSprite;
    [SerializeField] private Sprite _ouBlauSprite;

    [SerializeField] private Sprite _textBoxSprite;
    [SerializeField] private GameObject _horizontalUI;

    [SerializeField] private TextMeshProUGUI _textResult;

    [SerializeField] private GameObject _plate;

    [SerializeField] Contents.Motors.Shared.InterfaceReferences _interfaceReferences;
    Contents.Motors.Shared.InterfaceConfiguration _interfaceConfiguration;

    bool _isReady = false;

    private GameObject _auxHO;
    private TextMeshProUGUI _text_H_Num1;
    private TextMeshProUGUI _text_H_Num2;
    /// <summary>
    /// Sum of the loaded statement. It is -1 until the first load, which makes LoadStatement skip
    /// restoring a previous result group.
    /// </summary>
    private int _result = -1;
    /// <summary>
    /// Index i holds the group object named i+1, which is the layout for i+1 eggs. The Box arrays
    /// have 10 entries and the result array has 20.
    /// </summary>
    private GameObject[] _eggs_H_Result;
    private GameObject[] _eggs_H_Box1;
    private GameObject[] _eggs_H_Box2;
    private GameObject[] _eggs_H_Box1_Sota;
    private GameObject[] _eggs_H_Box2_Sota;
    /// <summary>
    /// Child index of the egg being dragged, or -1 when none is. Update drags only while this is
    /// not -1.
    /// </summary>
    private int _selectedEgg;
    private int _selectedBox;
    private int _selectedColor;
    private Vector3 _lastEggPosition;
    /// <summary>
    /// Count of eggs already dropped on the plate. It is also the index of the next hidden child of
    /// the result group to reveal.
    /// </summary>
    private int _totalEggsSolution;
    private GameObject _gameObject_Selected_Egg;
    /// <summary>
    /// Last drop point tested against the plate, reset to (-1,-1) between drags.
    /// </summary>
    private Vector2 _checkGoalPosition;
    private bool _hanCanviatSonsAjuda;
    /// <summary>
    /// _haFallat1 to _haFallat3 and _haDemanatAjuda1/2 together record how far the statement has
    /// gone through failures and help requests. OnSubmitButtonClick advances them and HelpAction
    /// reads them.
    /// </summary>
    private bool _haFallat1;
    private bool _haFallat2;
    private bool _haFallat3;
    private bool _haDemanatAjuda1;
    private bool _haDemanatAjuda2;
    /// <summary>
    /// True when the latest event was a wrong answer. HelpAction clears it, so only the first help
    /// press after an error repeats the egg display.
    /// </summary>
    private bool _errorTRUEAjudaFALSE;
    /// <summary>
    /// Whether dragged eggs can be dropped on the plate. OnEggSelected and OnEggDeselected return
    /// early when it is false.
    /// </summary>
    private bool _potMoureOus;
    private bool _anteriorHaUsatAjudaTornarSonarSoInicial;
    private Camera _mainCamera;
    private Vector3 _position = Vector3.zero;
    private AudioClip _currentAudio;
    /// <summary>
    /// False between OnEggSelected and OnEggDeselected, so each drag is handled exactly once by
    /// each.
    /// </summary>
    private bool _isDragAllowed = true;
    
    protected override void LoadStatement()
    {
        base.LoadStatement();

        _imageBoxResult.sprite = _textBoxSprite;
        // Eggs moved to the plate were hidden and result eggs were shown, so the children of the
        // affected groups are reactivated before the groups are reset below.
        if (CurrentStatement >= MinPackStatement)
        {
            // _result still holds the previous statement's sum here; it is recomputed further
            // down.
            if (_result > 0)
            {
                for (int zz = 0; zz < _eggs_H_Result[_result - 1].transform.childCount; zz++)
                {
                    _eggs_H_Result[_result - 1].transform.GetChild(zz).transform.gameObject.SetActive(true);
                }
            }

            if (_statements[CurrentStatement]._Num1 > 0)
            {
                for (int zz = 0; zz < _eggs_H_Box1[_statements[CurrentStatement]._Num1 - 1].transform.childCount; zz++)
                {
                    _eggs_H_Box1[_statements[CurrentStatement]._Num1 - 1].transform.GetChild(zz).transform.gameObject.SetActive(true);
                }
            }

            if (_statements[CurrentStatement]._Num2 > 0)
            {
                for (int zz = 0; zz < _eggs_H_Box2[_statements[CurrentStatement]._Num2 - 1].transform.childCount; zz++)
                {
                    _eggs_H_Box2[_statements[CurrentStatement]._Num2 - 1].transform.GetChild(zz).transform.gameObject.SetActive(true);
                }
            }
        }


        _selectedEgg = -1;
        _selectedBox = -1;
        _selectedColor = -1;
        _lastEggPosition = Vector3.zero;
        _totalEggsSolution = 0;
        // For example, 4 and 3 give 7, so result index 6 (the group named "7") is shown with all
        // its children hidden until eggs are dropped.
        _result = _statements[CurrentStatement]._Num1 + _statements[CurrentStatement]._Num2;
        _textResult.text = "";

        _horizontalUI.SetActive(true);
        _text_H_Num1.text = _statements[CurrentStatement]._Num1.ToString();
        _text_H_Num2.text = _statements[CurrentStatement]._Num2.ToString();

        // Every group is hidden first, so only the ones for this statement's numbers end up
        // visible.
        for (int i = 0; i < 10; i++)
        {
            _eggs_H_Box1[i].SetActive(false);
            _eggs_H_Box2[i].SetActive(false);
            _eggs_H_Box1_Sota[i].SetActive(false);
            _eggs_H_Box2_Sota[i].SetActive(false);
        }

        for (int i = 0; i < 20; i++)
        {
            _eggs_H_Result[i].SetActive(false);
        }

        // An addend of 0 shows no group in that box.
        if (_statements[CurrentStatement]._Num1 != 0)
        {
            _eggs_H_Box1[_statements[CurrentStatement]._Num1 - 1].SetActive(true);
            _eggs_H_Box1_Sota[_statements[CurrentStatement]._Num1 - 1].SetActive(true);
        }

        if (_statements[CurrentStatement]._Num2 != 0)
        {
            _eggs_H_Box2[_statements[CurrentStatement]._Num2 - 1].SetActive(true);
            _eggs_H_Box2_Sota[_statements[CurrentStatement]._Num2 - 1].SetActive(true);
        }

        if (_result != 0)
        {
            _eggs_H_Result[_result - 1].SetActive(true);
            for (int zz = 0; zz < _eggs_H_Result[_result - 1].transform.childCount; zz++)
            {
                _eggs_H_Result[_result - 1].transform.GetChild(zz).transform.gameObject.SetActive(false);
            }
        }

        // The egg area stays hidden until help or the pack settings reveal it.
        _auxHO.SetActive(false);

        _haFallat1 = _haFallat2 = _haFallat3 = false;

        // For packs 3 and 4 the first help counts as already used, so OnSubmitButtonClick treats a
        // first wrong answer as a second failure.
        _haDemanatAjuda1 = _showSecondHelpAction.Contains(CurrentPack);
        _haDemanatAjuda2 = false;

        _potMoureOus = false;

        _arrow.SetActive(false);

        StatementTextComponent.Translator.SetImmediate("S323");

        if (_showSecondHelpAction.Contains(CurrentPack))
        {
            _interfaceConfiguration = new (false);
            _interfaceReferences.ApplyInterfaceConfiguration(_interfaceConfiguration);
            // This is set before the coroutine starts, because the coroutine picks its prompt from
            // _potMoureOus.
            _potMoureOus = true;
            _arrow.SetActive(true);
            _auxHN.localPosition = new Vector2(0f, -150f);
            StartCoroutine(DelayedTimeErrorShowEggs());
        }
        else if (_showFirstHelpAction.Contains(CurrentPack))
        {
            _interfaceConfiguration = new (false);
            _interfaceReferences.ApplyInterfaceConfiguration(_interfaceConfiguration);
            _auxHN.localPosition = new Vector2(0f, -150f);
            StartCoroutine(DelayedTimeErrorShowEggs());
        }
        else
        {
            // Without help the statement panel stays centred; the help display moves it down by
            // 150.
            _auxHN.localPosition = Vector2.zero;
        }

        ChangeHelpsComposition(CurrentPack == 3 || CurrentPack == 4 ? 0 : 2);
        ChangeStepComposition(CurrentPack == 3 || CurrentPack == 4 ? 0 : 2);

        _textResult.GetComponentInParent<QuavezoInputField>().Select();

        // Records whether the previous statement showed the help display, then clears the marker
        // for this one.
        if (_hanCanviatSonsAjuda)
        {
            _anteriorHaUsatAjudaTornarSonarSoInicial = true;
            _hanCanviatSonsAjuda = false;
        }
        else
        {
            _hanCanviatSonsAjuda = false;
            _anteriorHaUsatAjudaTornarSonarSoInicial = false;
        }
    }

    public void OnEggSelected(string ouCistellaColor)
    {
        // Ignored while another drag is running or the applet is busy. The drag flag is cleared
        // before the _potMoureOus check, so OnEggDeselected still restores it.
        if (!_isDragAllowed || !_isReady) return;

        Debug.Log("EggSelected");
        _isDragAllowed = false;
        
        if (!_potMoureOus) return;

        // The argument has the form "egg,box,color". For example, "2,1,3" picks child 2 of box 1's
        // group and later gives the plate egg the third colour sprite.
        int[] myDecodedInt = StringToIntArray(ouCistellaColor);
        _selectedEgg = myDecodedInt[0];
        _selectedBox = myDecodedInt[1];
        _selectedColor = myDecodedInt[2];

        // Any box value other than 1 is taken as box 2.
        if (_selectedBox == 1)
        {
            if (_statements[CurrentStatement]._Num1 != 0)
            {
                _gameObject_Selected_Egg = _eggs_H_Box1[_statements[CurrentStatement]._Num1 - 1].transform.GetChild(_selectedEgg).gameObject;
                // Kept so the egg can be put back where it started after the drop.
                _lastEggPosition = _gameObject_Selected_Egg.transform.position;
            }
        }
        else
        {
            if (_statements[CurrentStatement]._Num2 != 0)
            {
                _gameObject_Selected_Egg = _eggs_H_Box2[_statements[CurrentStatement]._Num2 - 1].transform.GetChild(_selectedEgg).gameObject;
                _lastEggPosition = _gameObject_Selected_Egg.transform.position;
            }
        }
    }

    // inicializació d'aquest applet
    void Start()
    {
        // Order matters here: the arrays are filled below before LoadStatement, which reads them.
        OnInit();
        _isReady = true;
        Cursor.visible = true;
        _checkGoalPosition = new Vector2(-1f, -1f);
        _selectedEgg = -1;

        // reshuffle
        int min = MinPackStatement;
        int max = MaxPackStatement;
        Reshuffle(min, max);

        _mainCamera = Camera.main; 

        // Scene objects are found by name, so these names must match the hierarchy.
        GameObject text_H_Num1 = GameObject.Find("H_Num1");
        GameObject text_H_Num2 = GameObject.Find("H_Num2");
        GameObject H_Result = GameObject.Find("H_Result");

        _text_H_Num1 = text_H_Num1.GetComponent<TextMeshProUGUI>();
        _text_H_Num2 = text_H_Num2.GetComponent<TextMeshProUGUI>();
        _textResult = H_Result.transform.GetChild(0).GetComponent<TextMeshProUGUI>();

        _eggs_H_Box1 = new GameObject[10];
        _eggs_H_Box2 = new GameObject[10];

        _eggs_H_Box1_Sota = new GameObject[10];
        _eggs_H_Box2_Sota = new GameObject[10];

        _eggs_H_Result = new GameObject[20];

        _auxHO = _horizontalUI.transform.Find("GameObject_Ous").gameObject;
        var _auxHO_Ous1 = _auxHO.transform.Find("Ous1");
        var _auxHO_Ous2 = _auxHO.transform.Find("Ous2");
        var _auxHO_Ous1Sota = _auxHO.transform.Find("Ous1Sota");
        var _auxHO_Ous2Sota = _auxHO.transform.Find("Ous2Sota");
        var _auxHO_OusFinal = _auxHO.transform.Find("OusResult");

        for (int i = 0; i < 10; i++)
        {
            // Children are named "1" to "10" ("1" to "20" for the result), so index i gets the
            // object named i+1.
            _eggs_H_Box1[i] = _auxHO_Ous1.Find((i + 1).ToString()).gameObject;
            _eggs_H_Box2[i] = _auxHO_Ous2.Find((i + 1).ToString()).gameObject;
            _eggs_H_Box1_Sota[i] = _auxHO_Ous1Sota.Find((i + 1).ToString()).gameObject;
            _eggs_H_Box2_Sota[i] = _auxHO_Ous2Sota.Find((i + 1).ToString()).gameObject;
        }

        for (int i = 0; i < 20; i++)
        {
            _eggs_H_Result[i] = _auxHO_OusFinal.Find((i + 1).ToString()).gameObject;
        }

        LoadStatement();
    }

    /// <summary>
    /// Shuffles only the statements in [min, max). Integer Random.Range excludes max, so slot i
    /// swaps with a random slot from i to max-1.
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
    public override void OnSubmitButtonClick()
    {
        if (!_isReady) return;
        // A press is ignored when the answer is empty or the applet is completed.
        if (CurrentState == State.completed || _textResult.text == string.Empty) return;

        // Blocks further presses until ManageResult restores readiness 3.5 seconds later.
        _isReady = false;
        LastResult = IsInputOk();
        _textResult.GetComponentInParent<QuavezoInputField>().IsLocked = true;

        if (LastResult)
        {
            _imageBoxResult.sprite = _textBoxCorrectSprite;
            // Calls the base class's LoadStatement, not this class's override, so the egg groups
            // and flags are not reset here.
            base.LoadStatement();
        }
        else
        {
            // Wrong answers climb a ladder. With no help, the first, second and third set
            // _haFallat1, _haFallat2 and _haFallat3. If the first help was already asked, the
            // first wrong answer sets _haFallat2, and once the second help was asked it sets
            // _haFallat3.
            _imageBoxResult.sprite = _textBoxIncorrectSprite;

            _errorTRUEAjudaFALSE = true;

            if (!_haFallat1) //si és la primera vegada que falla
            {
                if (!_haDemanatAjuda1 && !_haDemanatAjuda2) //si és la primera vegada que falla sense demanar ajuda
                {
                    _haFallat1 = true;
                }
                else //si és la primera vegada que falla, però ja ha demanat ajuda
                {
                    if (!_haFallat2 && !_haDemanatAjuda2) //si és la segona vegada que falla i no ha demanat ajuda
                    {
                        if (_haDemanatAjuda1 || _haFallat1)//si és la segona vegada que falla i ha demanat ajuda
                        {
                            _haFallat2 = true;
                        }
                        else //si és la tercera vegada que falla
                        {
                            _haFallat3 = true;
                        }
                    }
                    else //si és la tercera vegada que falla
                    {
                        _haFallat3 = true;
                    }
                }
            }
            else //si és la segona o tercera vegada que falla
            {
                if (!_haFallat2 && !_haDemanatAjuda2) //si és la segona vegada que falla
                {
                    _haFallat2 = true;
                }
                else //si és la tercera vegada que falla
                {
                    _haFallat3 = true;
                }
            }
        }
        _textResult.GetComponentInParent<QuavezoInputField>().IsLocked = false;
        base.OnSubmitButtonClick();
        StartCoroutine(ManageResult());
    }
    IEnumerator ManageResult()
    {
        yield return new WaitForSeconds(3.5f);

        _isReady = true;
    }

    private void Update()
    {
        // The screen z is zeroed before conversion and the world point is flattened to z 0, so the
        // dragged egg keeps z 0.
        if (_selectedEgg != -1)
        {
            _position = Input.mousePosition;
            _position.z = 0.0f;
            _position = _mainCamera.ScreenToWorldPoint(_position);
            _position.z = 0.0f;
            _gameObject_Selected_Egg.transform.position = _position;
        }
    }

    bool IsInputOk()
    {
        if (_textResult.text.Length > 0)
        {
            int textResultParsed;

            // A failed parse leaves 0, so non-numeric text is compared as 0.
            int.TryParse(_textResult.text, out textResultParsed);

            if (textResultParsed == _result)
            {
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Requires _totalEggsSolution to be below the result group's child count. Colour codes 1 to 5
    /// pick the matching sprite, and any other value leaves the sprite as it was.
    /// </summary>
    private void PutEggOnGoal()
    {
        var _eggFinal = _eggs_H_Result[_result - 1].transform.GetChild(_totalEggsSolution).gameObject;
        _eggs_H_Result[_result - 1].transform.GetChild(_totalEggsSolution).gameObject.SetActive(true);
        var _eggFinal_Image = _eggFinal.GetComponent<Image>();

        if (_selectedColor == 1) //verd
        {
            _eggFinal_Image.sprite = _ouVerdSpite;
        }
        else if (_selectedColor == 2) //rosa
        {
            _eggFinal_Image.sprite = _ouRosaSprite;
        }
        else if (_selectedColor == 3) //lila
        {
            _eggFinal_Image.sprite = _ouLilaSprite;
        }
        else if (_selectedColor == 4) //groc
        {
            _eggFinal_Image.sprite = _ouGrocSprite;
        }
        else if (_selectedColor == 5) //blau
        {
            _eggFinal_Image.sprite = _ouBlauSprite;
        }
    }

    public void OnEggDeselected()
    {
        // Runs only after a matching OnEggSelected cleared the flag, so a stray release does
        // nothing.
        if (_isDragAllowed)
            return;

        _isDragAllowed = true;
        if (!_potMoureOus) return;

        _position = Input.mousePosition;
        _position.z = 0.0f;
        _position = _mainCamera.ScreenToWorldPoint(_position);
        _position.z = 0.0f;

        // Stored for CheckGoalPosition, which reads this field rather than a parameter.
        _checkGoalPosition = _position;

        // On a hit, the plate gains one coloured egg and the source egg returns to its start
        // position hidden, so LoadStatement can later reactivate it in place. On a miss, the egg
        // only snaps back.
        if (IsGoalPosition())
        {
            PutEggOnGoal();
            _totalEggsSolution++;
            _gameObject_Selected_Egg.transform.position = _lastEggPosition;
            _gameObject_Selected_Egg.SetActive(false);

        }
        else
        {
            _gameObject_Selected_Egg.transform.position = _lastEggPosition;
        }

        // Clearing _selectedEgg stops Update from dragging.
        _selectedEgg = -1;
        _selectedBox = -1;
        _selectedColor = -1;
        _lastEggPosition = Vector3.zero;
        _checkGoalPosition = new Vector2(-1f, -1f);
    }

    bool IsGoalPosition()
    {
        if (_selectedEgg != -1) return CheckGoalPosition();
        else return false;
    }
    /// <summary>
    /// The offset is plate minus drop point, so a drop counts when it lies less than 2.1 right,
    /// 2.25 left, 1.2 above or 0.88 below the plate. With the plate at (0,0), a drop at (1,0.5)
    /// gives (-1,-0.5) and hits, while a drop at (-2.3,0) gives x 2.3 and misses.
    /// </summary>
    bool CheckGoalPosition()
    {
        float _x;
        float _y;

        Vector2 _p1 = _checkGoalPosition;
        Vector2 _p2 = _plate.transform.position;

        _x = (_p2 - _p1).x;
        _y = (_p2 - _p1).y;

        if (_x < 2.25f && _x > -2.1f && _y < 0.88f && _y > -1.2f)
        {
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Tokens that fail to parse are dropped, not stored as 0, so "2,,3" gives [2,3] and the array
    /// can be shorter than the token count.
    /// </summary>
    static int[] StringToIntArray(string myNumbers)
    {
        List<int> myInt = new List<int>();
        Array.ForEach(myNumbers.Split(",".ToCharArray()), s =>
        {
            if (Int32.TryParse(s, out int x))
            {
                myInt.Add(x);
            }
        });
        return myInt.ToArray();
    }

    /// <summary>
    /// Each press moves one step. With nothing yet, it marks help 1 and shows eggs that cannot be
    /// dropped on the plate, and the first press right after a first error repeats that display.
    /// After two errors, or an error plus help 1, eggs become movable; otherwise help 1 or a single
    /// error leads to help 2 with movable eggs. Tracing error, help, help: the first help repeats
    /// the display and the second sets help 2.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        LockUI();

        if (!_haFallat1 && !_haDemanatAjuda1 && !_haFallat2 && !_haDemanatAjuda2 && !_haFallat3)
        {
            _haDemanatAjuda1 = true;
            StartCoroutine(DelayedTimeErrorShowEggs());
        }
        else if (_haFallat1 && !_haDemanatAjuda1 && !_haFallat2 && !_haDemanatAjuda2 && !_haFallat3 && _errorTRUEAjudaFALSE)
        {
            StartCoroutine(DelayedTimeErrorShowEggs());
        }
        else if (_haFallat2 || (_haFallat1 && _haDemanatAjuda1))
        {
            _potMoureOus = true;
            _arrow.SetActive(true);
            StartCoroutine(DelayedTimeErrorShowEggs());

        }
        else if (_haDemanatAjuda1 || (_haFallat1 && !_haFallat2))
        {
            _haDemanatAjuda2 = true;
            _potMoureOus = true;
            _arrow.SetActive(true);
            StartCoroutine(DelayedTimeErrorShowEggs());
        }

        // Cleared so a later press after the same error falls through to the movable-egg branches.
        _errorTRUEAjudaFALSE = false;

        base.HelpAction(calledByHelper);
        UnLockUI();
    }

    /// <summary>
    /// Shared by help and pack setup. Its prompt depends on _potMoureOus when it starts, and it
    /// keeps the applet busy for 2 seconds while it shows the egg area and clears the answer.
    /// </summary>
    IEnumerator DelayedTimeErrorShowEggs()
    {
        LockUI();

        _isReady = false;
        StatementTextComponent.Translator.SetImmediate(_potMoureOus ? "S58" : "S57");
        _textResult.text = "";
        _auxHO.SetActive(true);
        _imageBoxResult.sprite = _textBoxSprite;
        _auxHN.localPosition = new Vector2(0f, -150f);
        _hanCanviatSonsAjuda = true;

        yield return new WaitForSeconds(2f);

        _isReady = true;

        UnLockUI();
    }
}
