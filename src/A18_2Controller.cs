/*
 * Runs an abacus exercise. Each statement gives a two-digit number, drawn as tens and units balls
 * on one to three abacuses; the learner drags extra balls from trays onto columns and types the
 * value each abacus now shows. Start finds the ball objects, then LoadStatement builds the
 * abacuses, trays and a ball counter for the statement's _boles mode and records the starting
 * balls as immovable. A tray drag runs through OnBallSelected, Update, the collider callbacks
 * EntraTrigger and SurtTrigger, and OnBallDeselected, which adds a unit or a ten to _actualResult
 * and pushes it on a per-abacus history that UndoButton and OnBallAbacDeselected pop. Update shows
 * the submit button once every used abacus has changed and has typed text, and OnSubmitButtonClick
 * judges values and texts with IsInputOk before a coloured result animation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI;
using MyBox;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class A18_2Controller : Applet
{
    /// <summary>
    /// One abacus per slot; index i of this and of _abacTextbox, _textBoxes, _fonsAgafarBoles and
    /// _fonsAgafarBolesBackground belongs to the same abacus, and every statement mode touches
    /// index 2, so each of these arrays needs three entries.
    /// </summary>
    [SerializeField] private GameObject[] _abac;
    /// <summary>
    /// Typed answers, one per abacus; IsInputOk compares each text with the expected number as a
    /// string, and AddNumberToTextField caps it at two characters.
    /// </summary>
    [SerializeField] private TextMeshProUGUI[] _abacTextbox;
    /// <summary>
    /// Coloured green or red for one second by ResultAnimation after a submit.
    /// </summary>
    [SerializeField] private Image[] _textBoxBackgrounds;
    [SerializeField] private GameObject[] _fonsAgafarBolesBackground;
    /// <summary>
    /// Per-abacus tray whose children 0 and 1 are the draggable balls; tray ball index i (0 to 5)
    /// used by OnBallSelected lives in tray i / 2 as child i % 2, so even indices are child 0 and
    /// odd ones child 1.
    /// </summary>
    [SerializeField] private GameObject[] _fonsAgafarBoles;
    [SerializeField] private GameObject[] _textBoxes;
    /// <summary>
    /// Indexed by the same 0 to 5 tray ball index; OnBallDeselected hides the entry after a ball is
    /// actually added with _boles at 2 or less.
    /// </summary>
    [SerializeField] private GameObject[] _abacusBalls;
    /// <summary>
    /// Remaining ball count, shown only in the single-abacus mode; int.Parse reads its text when
    /// balls are placed, undone or removed, so it should hold digits whenever those run.
    /// </summary>
    [SerializeField] private TextMeshProUGUI _comptadorBoles;
    
    /// <summary>
    /// Picked by CurrentStatement from the base Applet.
    /// </summary>
    [SerializeField] private statement[] _statements;
    /// <summary>
    /// Shown while ResultAnimation runs, hidden when it ends and after each load.
    /// </summary>
    [SerializeField] private GameObject _controlClick;
    /// <summary>
    /// Tray ball being dragged, 0 to 5, or -1 when none; Update makes it follow the mouse while it
    /// is not -1.
    /// </summary>
    private int _selectedBall = -1;
    /// <summary>
    /// Abacus of the dragged tray ball (index / 2), or the abacus passed to OnBallAbacDeselected;
    /// -1 when idle.
    /// </summary>
    private int _selectedAbac = -1;
    /// <summary>
    /// World position of the tray ball before the drag, restored on release so the tray ball always
    /// goes back.
    /// </summary>
    private Vector2 _oldPosition = Vector2.zero;
    private Vector3 _position = Vector3.zero;
    private int _selectedAbacTextbox = -1;
    /// <summary>
    /// Code of the abacus ball being dragged off, or -1: the hundreds digit is the abacus index +
    /// 1, a remainder of 1 to 9 marks a units ball and 10 to 18 a tens ball, the same scheme as
    /// _staticBalls; 203 is a units ball on abacus 1.
    /// </summary>
    private int _selectedAbacBall = -1;
    /// <summary>
    /// Position of that abacus ball before the drag, used both to snap it back and to measure how
    /// far it moved.
    /// </summary>
    private Vector2 _oldAbacusPosition = Vector2.zero;
    /// <summary>
    /// Set by HelpAction in pack 2; makes OnBallSelected drop every later pick.
    /// </summary>
    private bool _helpUsed = false;
    /// <summary>
    /// False until Start finishes and during ResultAnimation; submits and abacus-ball drags are
    /// ignored while it is false.
    /// </summary>
    private bool _isReady = false;
    /// <summary>
    /// Each flag is cleared when a drag begins and set again on release, so a second pick before
    /// release is ignored; this one guards tray balls and _isDragAllowed2 guards abacus balls.
    /// </summary>
    private bool _isDragAllowed1 = true;
    private bool _isDragAllowed2 = true;
    /// <summary>
    /// Codes of the balls placed by the statement itself, built by CheckCanMove; OnBallAbacSelected
    /// refuses these, so only added balls can be removed.
    /// </summary>
    private List<int> _staticBalls = new List<int>();
    /// <summary>
    /// Current value of each abacus as tens * 10 + units; LoadStatement sets abacuses the mode
    /// leaves unused to -1.
    /// </summary>
    private int[] _actualResult;
    /// <summary>
    /// Units and tens ball objects, nine per abacus, stored at 9 * abacus + position, so the k-th
    /// ball of abacus 2 sits at 18 + k.
    /// </summary>
    private GameObject[] _bolesUnitats;
    private GameObject[] _bolesDesenes;
    /// <summary>
    /// Whether the dragged ball is over the units (U) or tens (D) drop collider of each abacus,
    /// kept by EntraTrigger and SurtTrigger and read by IsGoalPosition.
    /// </summary>
    private bool[] _dinsColliderU;
    private bool[] _dinsColliderD;
    /// <summary>
    /// Per-abacus history: _pilaResults holds the abacus value after each placed ball and
    /// _pilaResultsSelectedBall the tray ball index used, so UndoButton can step back and show a
    /// tray ball again.
    /// </summary>
    private List<int>[] _pilaResults;
    private List<int>[] _pilaResultsSelectedBall;
    /// <summary>
    /// _haFallat1 records a wrong submit in this statement; _haDemanatAjuda1 is set by HelpAction
    /// only when no wrong submit came first, and while set it stops abacus balls from being dragged
    /// off.
    /// </summary>
    private bool _haFallat1 = false;
    private bool _haDemanatAjuda1 = false;

    private Camera _mainCamera;
    private RectTransform _rectTransform;
    private Vector3 _lastAnchoredPosition;
    /// <summary>
    /// True between an accepted OnBallAbacSelected and the matching OnBallAbacDeselected, which
    /// does nothing without it.
    /// </summary>
    private bool _onBall;


    /// <summary>
    /// _enunciatAbacs is the starting two-digit number, split as / 10 for tens and % 10 for units;
    /// _boles picks the mode: 1 uses two abacuses with one tray ball each, 2 uses three with two
    /// each, and any other value uses one empty abacus plus the counter.
    /// </summary>
    [Serializable]
    private struct statement
    {
        public int _enunciatAbacs;
        public int _boles;
        public string _enunciatText;
    }


     //Camina cada taula per cada posicio de cada bola i les guarda.
    private void BuscarAbacs()
    {
        // Each abacus needs children named bola1 to bola9 for units and bola10 to bola90 for tens;
        // for j = 1 and i = 2 this stores bola3 at units slot 11 and bola30 at tens slot 11. The
        // arrays must already be sized by Start.
        for (int j = 0; j < _abac.Length; j++)
        {
            Transform abac = _abac[j].transform;
            for (int i = 0; i < 9; i++)
            {
                _bolesUnitats[i + 9 * j] = abac.Find("bola" + (i + 1)).gameObject;
                _bolesDesenes[i + 9 * j] = abac.Find("bola" + ((i + 1) * 10)).gameObject;
            }
        }
    }


     /*  Per farho del mes visual possible i acceptar multiples respostes correctes.
        le les bolas que no es poden tocar son posades en una llista des d'on es canvia el component en un altre script.
        faig aquest check per avermos quines no ho son i quines si son aqui a A18.
    */

    private void CheckCanMove(int numAbac, int desenes, int unitats)
    {
        // Whatever the numAbac branch, the code works out to 100 * (numAbac + 1) + 10 + i for the
        // i-th tens ball and 100 * (numAbac + 1) + 1 + i for the i-th units ball, since the
        // subtracted offsets cancel numAbac. For numAbac 1 and the number 23 this adds 210 and 211
        // for the tens and 201, 202 and 203 for the units. Calls add to the list; LoadStatement
        // clears it first.
        for (int i = 0; i < 9; i++)
        {
            if (i < desenes)
            {
                if (numAbac == 0)_staticBalls.Add(numAbac + 100 * (numAbac+1) + 10 + i);
                else if (numAbac == 1) _staticBalls.Add(numAbac + 100 * (numAbac+1) + 10 + (i - 1));
                else if (numAbac == 2) _staticBalls.Add(numAbac + 100 * (numAbac+1) + 10 + (i - 2));
            }
            if (i < unitats)
            {
                if (numAbac == 0) _staticBalls.Add(numAbac + 100 * (numAbac+1) + i + 1);
                else if (numAbac == 1) _staticBalls.Add(numAbac + 100 * (numAbac+1) + (i));
                else if (numAbac == 2) _staticBalls.Add(numAbac + 100 * (numAbac+1) + (i - 1));
            }
        }
    }

    // Inicialitza les posicions de les boles del abac amb els valors provinents del JSON.
    private void OmplirAbac(int numAbac, int desenes, int unitats)
    {
        // Shows the first desenes tens balls and the first unitats units balls and hides the rest,
        // so 34 shows three tens and four units; counts above 9 show all nine. It does not touch
        // _actualResult, so callers keep that value in step themselves.
        for (int i = 0; i < 9; i++)
        {
            _bolesDesenes[i + 9 * numAbac].SetActive(i < desenes);
            _bolesUnitats[i + 9 * numAbac].SetActive(i < unitats);
        }
    }

    /// <summary>
    /// BuscarAbacs must run after the ball arrays are sized and before LoadStatement, whose
    /// OmplirAbac calls index those arrays.
    /// </summary>
    private void Start()
    {
        OnInit();  
        _mainCamera = Camera.main;
        _isReady = true;
        Cursor.visible = true;
        _bolesUnitats = new GameObject[9 * _abac.Length];
        _bolesDesenes = new GameObject[9 * _abac.Length];
        TextTranslator.GetCurrentLanguageValue("S2222", default, out _);
        TextTranslator.GetCurrentLanguageValue("S2223", default, out _);
        BuscarAbacs();
        LoadStatement();
    }

    // Carregem el nuvo statement, reinicialitzem variables i boles dels abacs.
    protected override void LoadStatement()
    {
        // Rebuilds the scene for the current statement: every abacus is emptied and set to -1,
        // then the _boles branch turns on the abacuses it uses, fills them with the statement
        // number, marks those balls immovable and sets their values, before base.LoadStatement
        // runs.
        _selectedBall = -1;
        _selectedAbac = -1;
        _helpUsed = false;

        StatementTextComponent.Translator.SetImmediate(_statements[CurrentStatement]._enunciatText, null);

        // Fresh arrays on every load, so no value, collider flag or history carries over from the
        // previous statement.
        _actualResult = new[] { 0, 0, 0 };
        _dinsColliderU = new[] { false, false, false };
        _dinsColliderD = new[] { false, false, false };
        _pilaResults = new List<int>[3];
        _pilaResultsSelectedBall = new List<int>[3];

        _staticBalls.Clear();

        _isDragAllowed1 = _isDragAllowed2 = true;

        // All three abacuses are cleared first, so one the mode leaves unused stays empty with
        // value -1.
        for (int i = 0; i < _dinsColliderD.Length; i++)
        {
            _dinsColliderU[i] = false;
            _dinsColliderD[i] = false;
            _actualResult[i] = -1;
            OmplirAbac(i, 0, 0);
            _abacTextbox[i].text = "";
            _pilaResults[i] = new();
            _pilaResults[i].Clear();
            _pilaResultsSelectedBall[i] = new();
            _pilaResultsSelectedBall[i].Clear();
        }

        for (int i = 0; i < _fonsAgafarBoles.Length; i++)
        {
            // Both tray balls are shown again; the branches below hide child 1 where the mode uses
            // one ball per tray.
            _fonsAgafarBoles[i].gameObject.transform.GetChild(0).gameObject.SetActive(true);
            _fonsAgafarBoles[i].gameObject.transform.GetChild(1).gameObject.SetActive(true);
        }
        _comptadorBoles.gameObject.SetActive(false);

        //carregem les backgrounds de boles, les taules amb inicialitzacio i activem el comptador i les caixetes per escriure resultats.
        //Tot depenent dels parametres que tinguem amb el JSON.
        if (_statements[CurrentStatement]._boles == 2)
        {
            // Mode 2: three abacuses start at the statement number, e.g. 34 gives three tens and
            // four units on each, and the counter's panel is hidden.
            for (int i = 0; i < 3; i++)
            {
                _abac[i].SetActive(true);
                _textBoxes[i].SetActive(true);
                _fonsAgafarBoles[i].SetActive(true); 
                _fonsAgafarBolesBackground[i].SetActive(true);
                OmplirAbac(i, (_statements[CurrentStatement]._enunciatAbacs) / 10, (_statements[CurrentStatement]._enunciatAbacs) % 10);
                CheckCanMove(i, _statements[CurrentStatement]._enunciatAbacs / 10, _statements[CurrentStatement]._enunciatAbacs % 10);
                _actualResult[i] = _statements[CurrentStatement]._enunciatAbacs;
            }
            _comptadorBoles.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else if (_statements[CurrentStatement]._boles == 1)
        {
            // Mode 1 uses abacuses 0 and 1 only; abacus 2 and its tray are hidden and its value
            // stays -1.
            for (int i = 0; i < 2; i++)
            {
                _abac[i].SetActive(true);
                _textBoxes[i].SetActive(true);
                _fonsAgafarBoles[i].SetActive(true);
                _fonsAgafarBolesBackground[i].SetActive(true);
                OmplirAbac(i, (_statements[CurrentStatement]._enunciatAbacs) / 10, (_statements[CurrentStatement]._enunciatAbacs) % 10);
                CheckCanMove(i, _statements[CurrentStatement]._enunciatAbacs / 10, _statements[CurrentStatement]._enunciatAbacs % 10);
                _actualResult[i] = _statements[CurrentStatement]._enunciatAbacs;
            }

            _abac[2].SetActive(false);
            _textBoxes[2].SetActive(false);
            _fonsAgafarBoles[2].SetActive(false);
            _fonsAgafarBolesBackground[2].SetActive(false);
            _comptadorBoles.gameObject.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            // Any other mode: one abacus starting empty at 0 with no static balls, and the counter
            // shows the digit sum of the statement number, e.g. 34 gives 3 + 4 = 7 balls to place.
            _abac[0].SetActive(true);
            _textBoxes[0].SetActive(true);
            _fonsAgafarBoles[0].SetActive(true);
            _fonsAgafarBolesBackground[0].SetActive(true);
            for (int i = 1; i < 3; i++)
            {
                _abac[i].SetActive(false);
                _textBoxes[i].SetActive(false);
                _fonsAgafarBoles[i].SetActive(false);
                _fonsAgafarBolesBackground[i].SetActive(false);
            }
            OmplirAbac(0, 0, 0);
            _actualResult[0] = 0;
            _comptadorBoles.gameObject.SetActive(true);
            _comptadorBoles.gameObject.transform.parent.gameObject.SetActive(true);
            _comptadorBoles.text = ((_statements[CurrentStatement]._enunciatAbacs / 10) + _statements[CurrentStatement]._enunciatAbacs % 10).ToString();
        }

        _haFallat1 = false;
        _haDemanatAjuda1 = false;
        if(_statements[CurrentStatement]._boles == 1)
        {
            // Mode 1 leaves one ball per tray by hiding child 1, mode 2 keeps both, and the
            // counter mode hides child 1 of tray 0 so balls come one at a time from child 0.
            for (int i = 0; i < 3; i++)
            {
                _fonsAgafarBoles[i].gameObject.transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        else if (_statements[CurrentStatement]._boles == 2)
        {
            for (int i = 0; i < 3; i++)
            {
                _fonsAgafarBoles[i].gameObject.transform.GetChild(1).gameObject.SetActive(true);
            }
        }
        else
        {
            _fonsAgafarBoles[0].gameObject.transform.GetChild(1).gameObject.SetActive(false);
        }
        // Stays hidden until Update finds every used abacus changed and typed.
        SubmitButton.gameObject.SetActive(false);


        _selectedAbacBall = -1;
        _oldAbacusPosition = Vector2.zero;

        // The base load runs after the scene is built.
        base.LoadStatement();

        _controlClick.SetActive(false);
    }


    #region Main Logic
    /// <summary>
    /// Appends a digit to the selected answer box; nothing happens without a valid selected box,
    /// and input stops at two characters.
    /// </summary>
    public void AddNumberToTextField(string n)
    {
        //Posem el numero que s'ha seleccionat a la caixota de resultats actual
        if (_selectedAbacTextbox < 0 || _selectedAbacTextbox >= _abac.Length) return;
        if (_abacTextbox[_selectedAbacTextbox].text.Length < 2) _abacTextbox[_selectedAbacTextbox].text += n;
    }

    /// <summary>
    /// Removes the last character of the selected box, if it has any.
    /// </summary>
    public void EreaseLastNumberFromResult()
    {
        //Esborrem l'últim numero de la caixota de resultats actual

        if(_selectedAbacTextbox >= 0 && _selectedAbacTextbox < _abac.Length)
            if (_abacTextbox[_selectedAbacTextbox].text.Length > 0) _abacTextbox[_selectedAbacTextbox].text = _abacTextbox[_selectedAbacTextbox].text.Remove(_abacTextbox[_selectedAbacTextbox].text.Length - 1);
    }

    /// <summary>
    /// Steps one placed ball back on the given abacus. With one history entry it returns to the
    /// start value (0 in counter mode, else the statement number); with more it returns to the
    /// value below the top, e.g. history [35, 45] on statement 34 goes back to 35. A tray child
    /// chosen by the parity of a stored tray ball index (even child 0, odd child 1) is shown again
    /// and that index is dropped; in counter mode one ball returns to the count.
    /// </summary>
    public void UndoButton(int abacSeleccionat)
    {
        if (abacSeleccionat < 0 || abacSeleccionat >= _abac.Length || _pilaResults[abacSeleccionat].Count <= 0) return;

        // This draw covers the one-entry case; with more entries the else branch draws the abacus
        // again from the older value.
        if (_comptadorBoles.gameObject.activeSelf)  OmplirAbac(abacSeleccionat, 0, 0);
        else OmplirAbac(abacSeleccionat, (_statements[CurrentStatement]._enunciatAbacs) / 10, (_statements[CurrentStatement]._enunciatAbacs) % 10);

        if(_pilaResults[abacSeleccionat].Count == 1)
        {
            if (_comptadorBoles.gameObject.activeSelf)  _actualResult[abacSeleccionat] = 0;
            else _actualResult[abacSeleccionat] = _statements[CurrentStatement]._enunciatAbacs;

            _pilaResults[abacSeleccionat].RemoveAt(_pilaResults[abacSeleccionat].Count - 1);

            if (_pilaResultsSelectedBall[abacSeleccionat][_pilaResultsSelectedBall[abacSeleccionat].Count - 1] % 2 == 0)
            {
                _fonsAgafarBoles[abacSeleccionat].gameObject.transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (_pilaResultsSelectedBall[abacSeleccionat][_pilaResultsSelectedBall[abacSeleccionat].Count - 1] % 2 == 1)
            {
                _fonsAgafarBoles[abacSeleccionat].gameObject.transform.GetChild(1).gameObject.SetActive(true);
            }
            _pilaResultsSelectedBall[abacSeleccionat].RemoveAt(_pilaResultsSelectedBall[abacSeleccionat].Count - 1);
        }
        else
        {
            OmplirAbac(abacSeleccionat, (_pilaResults[abacSeleccionat][_pilaResults[abacSeleccionat].Count - 2] / 10), (_pilaResults[abacSeleccionat][_pilaResults[abacSeleccionat].Count - 2]) % 10);
            _actualResult[abacSeleccionat] = _pilaResults[abacSeleccionat][_pilaResults[abacSeleccionat].Count - 2];
            _pilaResults[abacSeleccionat].RemoveAt(_pilaResults[abacSeleccionat].Count - 1);

            if (_pilaResultsSelectedBall[abacSeleccionat][_pilaResultsSelectedBall[abacSeleccionat].Count - 2] % 2 == 0)
            {
                _fonsAgafarBoles[abacSeleccionat].gameObject.transform.GetChild(0).gameObject.SetActive(true);
            }
            else if (_pilaResultsSelectedBall[abacSeleccionat][_pilaResultsSelectedBall[abacSeleccionat].Count - 2] % 2 == 1)
            {
                _fonsAgafarBoles[abacSeleccionat].gameObject.transform.GetChild(1).gameObject.SetActive(true);
            }
            _pilaResultsSelectedBall[abacSeleccionat].RemoveAt(_pilaResultsSelectedBall[abacSeleccionat].Count - 2);
        }

        // Quan tenim comptador augmentem el numero de boles disponibles.
        if (_comptadorBoles.gameObject.activeSelf) _comptadorBoles.text = (int.Parse(_comptadorBoles.text) + 1).ToString();

    }
    #endregion
    #region Tap and drop actions

    // Detección de quin abaco i bola ha estat agafada.
    public void OnBallSelected(int i)
    {
        // A pick is ignored while another tray drag is open or the UI is locked.
        if (!_isDragAllowed1 || UI.IsLocked) return;
        // Cleared before any other check, so each pick must be followed by OnBallDeselected, which
        // sets it back.
        _isDragAllowed1 = false;

        // After help in pack 2 the pick ends here with no ball selected.
        if (_helpUsed) return;

        //Refereciem a que abac correspon la bola agafada

        if (_statements[CurrentStatement]._boles == 1 || _statements[CurrentStatement]._boles == 2 ||
            _comptadorBoles.gameObject.activeSelf && int.Parse(_comptadorBoles.text) > 0)
        {
            // The enclosing test reads as mode 1, or mode 2, or (counter shown and above zero),
            // since && binds tighter than ||, so in counter mode a pick at zero selects nothing.
            // Tray ball indices 0-1, 2-3 and 4-5 belong to abacuses 0, 1 and 2.
            if (i == 0 || i == 1)
            {
                _selectedAbac = 0;

            }
            else if (i == 2 || i == 3)
            {
                _selectedAbac = 1;
            }
            else if (i == 4 || i == 5)
            {
                _selectedAbac = 2;
            }

            // Remember where the tray ball sat so OnBallDeselected can put it back.
            if (i % 2 == 0)
            {
                _oldPosition = _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(0).transform.position;
            }
            else
            {
                _oldPosition = _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(1).transform.position;
            }
            _selectedBall = i;
        }
        else
        {
            // -1 makes Update and OnBallDeselected ignore this drag.
            _selectedBall = -1;
        }
    }

    // A partir del abac que tenim i la posicio de la bola veiem on caldria posarla, en el cas de que ja sigui plena no la pintarem.
    private int IsGoalPosition()
    {
        // Returns 2 * abacus for the units collider and 2 * abacus + 1 for the tens collider, only
        // for the abacus the ball came from; a ball over another abacus's column gives -1. A ball
        // from abacus 1 over its tens collider returns 3.
        if (_dinsColliderU[0] && _selectedAbac == 0)
        {
            return (0);
        }
        else if (_dinsColliderD[0] && _selectedAbac == 0)
        {
            return (1);
        }
        else if (_dinsColliderU[1] && _selectedAbac == 1)
        {
            return (2);
        }
        else if (_dinsColliderD[1] && _selectedAbac == 1)
        {
            return (3);
        }
        else if (_dinsColliderU[2] && _selectedAbac == 2)
        {
            return (4);
        }
        else if (_dinsColliderD[2] && _selectedAbac == 2)
        {
            return (5);
        }
        else
        {
            return (-1);
        }
    }



    // Logica del que passa quan surt una bola del centre i es col·loqui en el seu lloc o torni a la posició inicial
    public void OnBallDeselected()
    {
        // Acts only when OnBallSelected chose a ball.
        if (_selectedBall != -1)
        {
            // Stays true only if one of the six drop cases below adds a ball.
            bool goalMatch = true;

            // Clava bola
            _position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            _position.z = 0.0f;

            int positionPut = IsGoalPosition();

            // Si estan a la posicio correcta la situem depenen de l'abac i la posicio decimal o unitat.
            if (positionPut == 0 && _actualResult[0] % 10 < 9)
            {
                // Units drop on abacus 0, allowed while the units digit is below 9: 34 becomes 35,
                // shown as three tens and five units. The new value and the tray ball index are
                // pushed on the history, and in counter mode one ball leaves the count.
                OmplirAbac(0, _actualResult[0] / 10, ((_actualResult[0] + 1) % 10));
                _actualResult[0]++;
                _pilaResults[0].Add(_actualResult[0]);
                _pilaResultsSelectedBall[0].Add(_selectedBall);
                if (_comptadorBoles.gameObject.activeSelf) _comptadorBoles.text = (int.Parse(_comptadorBoles.text) - 1).ToString();
            }
            else if (positionPut == 1 && _actualResult[0] / 10 < 9)
            {
                // Tens drop, allowed while the tens digit is below 9: 34 becomes 44.
                OmplirAbac(0, (_actualResult[0] + 10) / 10, _actualResult[0] % 10);
                _actualResult[0] = _actualResult[0] + 10;
                _pilaResults[0].Add(_actualResult[0]);
                _pilaResultsSelectedBall[0].Add(_selectedBall);
                if (_comptadorBoles.gameObject.activeSelf) _comptadorBoles.text = (int.Parse(_comptadorBoles.text) - 1).ToString();
            }
            else if (positionPut == 2 && _actualResult[1] % 10 < 9)
            {
                // Abacuses 1 and 2 follow the same rules without the counter, which only appears
                // alongside abacus 0.
                OmplirAbac(1, (_actualResult[1] / 10), ((_actualResult[1] + 1) % 10));
                _actualResult[1]++;
                _pilaResults[1].Add(_actualResult[1]);
                _pilaResultsSelectedBall[1].Add(_selectedBall);
            }
            else if (positionPut == 3 && _actualResult[1] / 10 < 9)
            {
                OmplirAbac(1, (_actualResult[1] + 10) / 10, ((_actualResult[1])) % 10);
                _actualResult[1] = _actualResult[1] + 10;
                _pilaResults[1].Add(_actualResult[1]);
                _pilaResultsSelectedBall[1].Add(_selectedBall);
            }
            else if (positionPut == 4 && _actualResult[2] % 10 < 9)
            {
                OmplirAbac(2, (_actualResult[2] / 10), ((_actualResult[2] + 1) % 10));
                _actualResult[2]++;
                _pilaResults[2].Add(_actualResult[2]);
                _pilaResultsSelectedBall[2].Add(_selectedBall);
            }
            else if (positionPut == 5 && _actualResult[2] / 10 < 9)
            {
                OmplirAbac(2, (_actualResult[2] + 10) / 10, ((_actualResult[2])) % 10);
                _actualResult[2] = _actualResult[2] + 10;
                _pilaResults[2].Add(_actualResult[2]);
                _pilaResultsSelectedBall[2].Add(_selectedBall);
            }
            else
            {
                goalMatch = false;
            }

            // Deixem encara que no revin al lloc inicial, per poder clavarlas.
            if (positionPut != -1 && !_comptadorBoles.gameObject.activeSelf)
            {
                // Whenever positionPut is not -1 and no counter is shown, the tray child picked by
                // the parity of _selectedBall is hidden.
                if (_selectedBall % 2 == 0)
                {
                    _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(0).gameObject.SetActive(false);
                }
                else
                {
                    _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(1).gameObject.SetActive(false);
                }
            }

            // Retornem a la posició inicial
            if (_selectedBall % 2 == 0)
            {
                // The tray ball goes back to its start position in every case; in counter mode it
                // stays visible there for the next ball.
                _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(0).transform.position = _oldPosition;
            }
            else
            {
                _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(1).transform.position = _oldPosition;
            }

            // si tenim dos boles amaguem aquesta del abac
            if ((_statements[CurrentStatement]._boles <= 2) & goalMatch)
            {
                // With _boles at 2 or less, a ball that was actually added hides its _abacusBalls
                // entry.
                _abacusBalls[_selectedBall].SetActive(false);
            }

            // si tenim 4 boles i ens quedem sense eliminem el fons per poder posar mes boles,
            if (_statements[CurrentStatement]._boles > 2 && _comptadorBoles.text == "0")
            {
                // In counter mode with _boles above 2, the tray ball is hidden once the count
                // reaches 0.
                _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(0).gameObject.SetActive(false);
            }

            _selectedBall = -1;
            _selectedAbac = -1;
        }

        // Re-enabled even when no ball was selected, so a refused pick does not block later ones.
        _isDragAllowed1 = true;
    }


    public override void OnSubmitButtonClick()
    {
        // Ignored until ready and after completion; the verdict goes to LastResult before the
        // animation reads it.
        if (!_isReady || CurrentState == State.completed) return;
        LastResult = IsInputOk();

        StartCoroutine(ResultAnimation());
    }

    private IEnumerator ResultAnimation()
    {
        // Locks the UI, marks not ready and shows _controlClick so no drag or submit starts during
        // the one-second colouring.
        LockUI();
        _isReady = false;
        _controlClick.SetActive(true);

        for (int i = 0; i < _textBoxBackgrounds.Length; i++)
        {
            _textBoxBackgrounds[i].color = LastResult ? Color.green : Color.red;
        }

        yield return new WaitForSeconds(1f);

        // A wrong answer clears the selection and collider flags but keeps the balls and typed
        // text for the learner to correct.
        if (!LastResult)
        {
            _haFallat1 = true;
            ResetError();
        }

        for (int i = 0; i < _abacTextbox.Length; i++)
        {
            // Resets the colour of each answer box's parent Image, which must exist on that
            // parent.
            _abacTextbox[i].transform.parent.gameObject.GetComponent<Image>().color = Color.white;
        }

        UnLockUI();
        // The base submit handling runs after the animation, with LastResult already set.
        base.OnSubmitButtonClick();
        _controlClick.SetActive(false);
        _isReady = true;
    }


    // Reiniciem els valors de els bool colliders i el selector de la posicio, per evitar donar per correcte una posicio que ara no l'es.
    public void EntraTrigger(GameObject other)
    {
        // Clears every flag before setting one, so only the collider entered last counts;
        // ColliderU0-2 and ColliderD0-2 carry the abacus index in their last digit, and any other
        // name leaves all flags false.
        for (int i = 0; i < _dinsColliderD.Length; i++)
        {
            _dinsColliderD[i] = false;
        }
        for (int i = 0; i < _dinsColliderU.Length; i++)
        {
            _dinsColliderU[i] = false;
        }

        if (other.name == "ColliderD0")
        {
            _dinsColliderD[0] = true;
        }
        else if (other.name == "ColliderU0")
        {
            _dinsColliderU[0] = true;
        }
        else if (other.name == "ColliderD1")
        {
            _dinsColliderD[1] = true;
        }
        else if (other.name == "ColliderU1")
        {
            _dinsColliderU[1] = true;
        }
        else if (other.name == "ColliderD2")
        {
            _dinsColliderD[2] = true;
        }
        else if (other.name == "ColliderU2")
        {
            _dinsColliderU[2] = true;
        }
    }

    // Al sortit fals
    public void SurtTrigger(GameObject other)
    {
        // Clears only the matching flag; leaving a collider that was not entered last changes
        // nothing, since EntraTrigger already cleared its flag.
        if (other.name == "ColliderD0")
        {
            _dinsColliderD[0] = false;
        }
        else if (other.name == "ColliderU0")
        {
            _dinsColliderU[0] = false;
        }
        else if (other.name == "ColliderD1")
        {
            _dinsColliderD[1] = false;
        }
        else if (other.name == "ColliderU1")
        {
            _dinsColliderU[1] = false;
        }
        else if (other.name == "ColliderD2")
        {
            _dinsColliderD[2] = false;
        }
        else if (other.name == "ColliderU2")
        {
            _dinsColliderU[2] = false;
        }
    }

    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);

        // Help is marked only when no wrong submit came first; while marked, abacus balls cannot
        // be dragged off.
        if (!_haFallat1 && !_haDemanatAjuda1)
        {
            _haDemanatAjuda1 = true;
        }
        
        // Both drag flags are cleared.
        _isDragAllowed1 = _isDragAllowed2 = false;

        // Answer boxes and histories are emptied, so the learner still types the numbers and undo
        // has nothing to step back to.
        for (int i = 0; i < 3; i++)
        {
            _abacTextbox[i].text = "";
            _pilaResults[i].Clear();
            _pilaResultsSelectedBall[i].Clear();
        }

        // Mode 1 shows one accepted answer: abacus 0 gets one more unit and abacus 1 one more ten,
        // so 34 becomes 35 and 44.
        if (_statements[CurrentStatement]._boles == 1)
        {
            OmplirAbac(0, (_statements[CurrentStatement]._enunciatAbacs) / 10, (_statements[CurrentStatement]._enunciatAbacs) % 10);
            OmplirAbac(1, (_statements[CurrentStatement]._enunciatAbacs) / 10, (_statements[CurrentStatement]._enunciatAbacs) % 10);
            _actualResult[0] = _statements[CurrentStatement]._enunciatAbacs;
            _actualResult[1] = _statements[CurrentStatement]._enunciatAbacs;

            OmplirAbac(0, _actualResult[0] / 10, ((_actualResult[0] + 1) % 10));
            _actualResult[0]++;
            OmplirAbac(1, (_actualResult[1] + 10) / 10, ((_actualResult[1])) % 10);
            _actualResult[1] = _actualResult[1] + 10;
        }
        else if(_statements[CurrentStatement]._boles == 2)
        {
            // Mode 2: 34 becomes 36, 45 and 54, from two units, one unit and one ten, and two
            // tens.
            for (int i = 0; i < 3; i++)
            {
                OmplirAbac(i, (_statements[CurrentStatement]._enunciatAbacs) / 10, (_statements[CurrentStatement]._enunciatAbacs) % 10);
                _actualResult[i] = _statements[CurrentStatement]._enunciatAbacs;
            }
            OmplirAbac(0, _actualResult[0] / 10, ((_actualResult[0] + 2) % 10));
            _actualResult[0] = _actualResult[0]+2;
            OmplirAbac(1, (_actualResult[1] + 10) / 10, ((_actualResult[1]+1)) % 10);
            _actualResult[1] = _actualResult[1] + 11;
            OmplirAbac(2, (_actualResult[2] + 20) / 10, ((_actualResult[2])) % 10);
            _actualResult[2] = _actualResult[2] + 20;
        }
        else
        {
            // Counter mode: abacus 0 is set to the statement number and the count to 0.
            OmplirAbac(0, (_statements[CurrentStatement]._enunciatAbacs) / 10, (_statements[CurrentStatement]._enunciatAbacs) % 10);
            _actualResult[0] = _statements[CurrentStatement]._enunciatAbacs;
            _comptadorBoles.text = "0";
        }

        // All trays are hidden.
        for (int i = 0; i < _fonsAgafarBoles.Length; i++)
        {
            _fonsAgafarBoles[i].SetActive(false);
        }

        // _helpUsed is set only when CurrentPack is 2.
        if (CurrentPack == 2)
        {
            _helpUsed = true;
        }
    }

    /// <summary>
    /// Clears the selection and collider flags only; abacuses, histories and texts stay as they
    /// were.
    /// </summary>
    private void ResetError()
    {
        _selectedBall = -1;
        _selectedAbac = -1;
        for (int i = 0; i < _dinsColliderD.Length; i++)
        {
            _dinsColliderU[i] = false;
            _dinsColliderD[i] = false;
        }
    }
    #endregion


    #region Track Valid Answers

    /// <summary>
    /// Values and typed texts must agree abacus by abacus; in modes 1 and 2 the expected values may
    /// sit on the abacuses in any order.
    /// </summary>
    private bool IsInputOk()
    {
        if (_statements[CurrentStatement]._boles == 1)
        {
            // Mode 1 accepts statement + 1 and statement + 10 in either order; for 34, 35 and 44
            // on abacuses 0 and 1, or 44 and 35.
            if ((_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs+1 && _actualResult[1] == _statements[CurrentStatement]._enunciatAbacs + 10)
                && (_abacTextbox[0].text == (_statements[CurrentStatement]._enunciatAbacs + 1).ToString() && _abacTextbox[1].text == (_statements[CurrentStatement]._enunciatAbacs+ 10).ToString()))
            {
                return true;
            }
            else if ((_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs + 10 && _actualResult[1] == _statements[CurrentStatement]._enunciatAbacs + 1)
                && (_abacTextbox[0].text == (_statements[CurrentStatement]._enunciatAbacs + 10).ToString() && _abacTextbox[1].text == (_statements[CurrentStatement]._enunciatAbacs+1).ToString()))
            {
                return true;
            }
        }
        else if (_statements[CurrentStatement]._boles == 2)
        {
            // Mode 2 lists all six orders of statement + 2, + 11 and + 20; for 34, any arrangement
            // of 36, 45 and 54 with matching text.
            if (_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs + 2 && _actualResult[1] == _statements[CurrentStatement]._enunciatAbacs + 11 && _actualResult[2] == _statements[CurrentStatement]._enunciatAbacs+20
                && (_abacTextbox[0].text == (_statements[CurrentStatement]._enunciatAbacs + 2).ToString() && _abacTextbox[1].text == (_statements[CurrentStatement]._enunciatAbacs + 11).ToString() && _abacTextbox[2].text == (_statements[CurrentStatement]._enunciatAbacs+20).ToString()))
            {
                return true;
            }
            else if (_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs + 2 && _actualResult[1] == _statements[CurrentStatement]._enunciatAbacs + 20 && _actualResult[2] == _statements[CurrentStatement]._enunciatAbacs + 11 
                && (_abacTextbox[0].text == (_statements[CurrentStatement]._enunciatAbacs + 2).ToString() && _abacTextbox[1].text == (_statements[CurrentStatement]._enunciatAbacs + 20).ToString() && _abacTextbox[2].text == (_statements[CurrentStatement]._enunciatAbacs+11).ToString()))
            {
                return true;
            }
            else if (_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs + 11 && _actualResult[1] == _statements[CurrentStatement]._enunciatAbacs + 20 && _actualResult[2] == _statements[CurrentStatement]._enunciatAbacs + 2 
                && (_abacTextbox[0].text == (_statements[CurrentStatement]._enunciatAbacs + 11).ToString() && _abacTextbox[1].text == (_statements[CurrentStatement]._enunciatAbacs + 20).ToString() && _abacTextbox[2].text == (_statements[CurrentStatement]._enunciatAbacs+2).ToString()))
            {
                return true;
            }
            else if (_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs + 11 && _actualResult[1] == _statements[CurrentStatement]._enunciatAbacs + 2 && _actualResult[2] == _statements[CurrentStatement]._enunciatAbacs + 20
                && (_abacTextbox[0].text == (_statements[CurrentStatement]._enunciatAbacs + 11).ToString() && _abacTextbox[1].text == (_statements[CurrentStatement]._enunciatAbacs + 2).ToString() && _abacTextbox[2].text == (_statements[CurrentStatement]._enunciatAbacs+20).ToString()))
            {
                return true;
            }
            else if (_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs + 20 && _actualResult[1] == _statements[CurrentStatement]._enunciatAbacs + 2 && _actualResult[2] == _statements[CurrentStatement]._enunciatAbacs + 11 
                && (_abacTextbox[0].text == (_statements[CurrentStatement]._enunciatAbacs + 20).ToString() && _abacTextbox[1].text == (_statements[CurrentStatement]._enunciatAbacs + 2).ToString() && _abacTextbox[2].text == (_statements[CurrentStatement]._enunciatAbacs+11).ToString()))
            { 
                return true; 
            }
            else if (_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs + 20 && _actualResult[1] == _statements[CurrentStatement]._enunciatAbacs + 11 && _actualResult[2] == _statements[CurrentStatement]._enunciatAbacs + 2
                && (_abacTextbox[0].text == (_statements[CurrentStatement]._enunciatAbacs + 20).ToString() && _abacTextbox[1].text == (_statements[CurrentStatement]._enunciatAbacs + 11).ToString() && _abacTextbox[2].text == (_statements[CurrentStatement]._enunciatAbacs+2).ToString()))
            { 
                return true; 
            }
        }
        else
        {
            // Counter mode needs abacus 0 to equal the statement number and its box to hold that
            // number as text, e.g. 34 and "34".
            if (_actualResult[0] == _statements[CurrentStatement]._enunciatAbacs && _abacTextbox[0].text == _statements[CurrentStatement]._enunciatAbacs.ToString())
            {
                return (true);
            }
        }

        return (false);
    }
    #endregion


    #region Botách drag and Drop

    /// <summary>
    /// Starts dragging a ball already on an abacus, given by its code.
    /// </summary>
    public void OnBallAbacSelected(int numBall)
    {
        if (!_isDragAllowed2 || UI.IsLocked)
        {
            return;
        }
        _isDragAllowed2 = false;

        // Statement balls are refused and the drag flag is reopened at once.
        if (_staticBalls.Contains(numBall))
        {
            _isDragAllowed2 = true;
            return;     
        };

        // Needs ready, a mode above 0, no help flag and no other abacus ball in hand.
        if (_isReady && _statements[CurrentStatement]._boles > 0 && !_haDemanatAjuda1 && _selectedAbacBall == -1)
        {
            // Code 203 maps to abacus 203 / 100 - 1 = 1 and child 203 % 100 + 1 = 4.
            _oldAbacusPosition = _abac[(numBall / 100) - 1].transform.GetChild((numBall % 100) + 1).transform.position;
            _selectedAbacBall = numBall;
            _onBall = true;
        }
    }

    /// <summary>
    /// Ends an abacus-ball drag on abacus i: the ball snaps back, and if it moved more than 0.5
    /// world units on either axis one ball is taken off that column, unless the abacus's tray is
    /// still full.
    /// </summary>
    public void OnBallAbacDeselected(int i)
    {
        if (!_onBall) return;
        
        _selectedAbac = i;
        bool plenAbac = false;

        // Mode 2: full means every tray child is active, so nothing has been placed from this tray
        // and no ball can go back to it.
        if (_statements[CurrentStatement]._boles == 2)
        {
            foreach (Transform children in _fonsAgafarBoles[_selectedAbac].transform)
            {
                if (children.gameObject.activeInHierarchy)
                {
                    plenAbac = true;
                }
                else
                {
                    plenAbac = false;
                    break;
                }
            }
        }
        else if (_statements[CurrentStatement]._boles == 1)
        {
            // Mode 1: full means tray child 0 is active; in other modes plenAbac stays false.
            plenAbac = _fonsAgafarBoles[_selectedAbac].transform.GetChild(0).gameObject.activeInHierarchy;
        }

        if (_isReady && _statements[CurrentStatement]._boles > 0 && !_haDemanatAjuda1)
        {
            Vector2 position = Input.mousePosition;
            position = _mainCamera.ScreenToWorldPoint(position);

            Vector2 distance = _oldAbacusPosition - position;

            // Snap back first, so the dragged ball returns whether or not a ball is removed.
            _abac[(_selectedAbacBall / 100) - 1].transform.GetChild((_selectedAbacBall % 100) + 1).transform.position = _oldAbacusPosition;
            // Each axis is tested alone: a move of 0.6 in x alone counts as dragged off.
            if (distance.x > 0.5 || distance.x < -0.5 || distance.y > 0.5 || distance.y < -0.5)
            {
                // Codes ending in 1 to 9 are units balls, 10 and above tens balls.
                if (_selectedAbacBall % 100 <= 9)
                {
                    if (plenAbac == false)
                    {
                        // Units removal: 35 becomes 34, drawn as three tens and four units, and
                        // the top history value is popped.
                        OmplirAbac(_selectedAbac, (_actualResult[_selectedAbac]) / 10, (_actualResult[_selectedAbac] - 1) % 10);
                        _actualResult[_selectedAbac] = (_actualResult[_selectedAbac] - 1);

                        // With one entry the last tray ball index is removed, otherwise the one
                        // below it.
                        if (_pilaResults[_selectedAbac].Count == 1)
                        {
                            _pilaResults[_selectedAbac].RemoveAt(_pilaResults[_selectedAbac].Count - 1);
                            _pilaResultsSelectedBall[_selectedAbac].RemoveAt(_pilaResultsSelectedBall[_selectedAbac].Count - 1);
                        }
                        else
                        {
                            _pilaResults[_selectedAbac].RemoveAt(_pilaResults[_selectedAbac].Count - 1);
                            _pilaResultsSelectedBall[_selectedAbac].RemoveAt(_pilaResultsSelectedBall[_selectedAbac].Count - 2);
                        }
                    }
                }
                else
                {
                    if (plenAbac == false)
                    {
                        // Tens removal: 45 becomes 35.
                        OmplirAbac(_selectedAbac, (_actualResult[_selectedAbac] - 10) / 10, (_actualResult[_selectedAbac] % 10));
                        _actualResult[_selectedAbac] = (_actualResult[_selectedAbac] - 10);

                        if (_pilaResults[_selectedAbac].Count == 1)
                        {
                            _pilaResults[_selectedAbac].RemoveAt(_pilaResults[_selectedAbac].Count - 1);
                            _pilaResultsSelectedBall[_selectedAbac].RemoveAt(_pilaResultsSelectedBall[_selectedAbac].Count - 1);
                        }
                        else
                        {
                            _pilaResults[_selectedAbac].RemoveAt(_pilaResults[_selectedAbac].Count - 1);
                            _pilaResultsSelectedBall[_selectedAbac].RemoveAt(_pilaResultsSelectedBall[_selectedAbac].Count - 2);
                        }
                    }
                }
                // The counter gets one ball back whenever its text is not empty.
                if (!String.IsNullOrEmpty(_comptadorBoles.text))
                {
                    _comptadorBoles.text = (int.Parse(_comptadorBoles.text) + 1).ToString();
                }
                // Mode 2 reshows the first hidden tray child; mode 1 reshows child 0 if it is
                // hidden.
                if (_statements[CurrentStatement]._boles == 2)
                {
                    foreach (Transform children in _fonsAgafarBoles[_selectedAbac].transform)
                    {
                        if (!children.gameObject.activeInHierarchy)
                        {
                            children.gameObject.SetActive(true);
                            break;
                        }
                    }
                }
                else if (_statements[CurrentStatement]._boles == 1)
                {
                    if (!_fonsAgafarBoles[_selectedAbac].transform.GetChild(0).gameObject.activeInHierarchy)
                    {
                        _fonsAgafarBoles[_selectedAbac].transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
            }
            // The abacus ball selection is cleared only inside the ready branch.
            _selectedAbacBall = -1;
        }

        // In counter mode with balls left, tray child 0 is shown again.
        if (_statements[CurrentStatement]._boles > 2 && _comptadorBoles.text != "0")
        {
            _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(0).gameObject.SetActive(true);
        }

        _onBall = false;
        _isDragAllowed2 = true;
    }

    #endregion

    /// <summary>
    /// Each frame moves the dragged tray ball or abacus ball to the mouse and decides whether
    /// submit is shown.
    /// </summary>
    private void Update()
    {
        // Si hem deixat anar una bola més la bola seguiŕa el ratoli fins a quan es trobi la posició.
        if (_selectedBall != -1)
        {

            // Screen point to world, with z forced to 0 before and after the conversion.
            _position = Input.mousePosition;
            _position.z = 0.0f;
            _position = _mainCamera.ScreenToWorldPoint(_position);

            _position.z = 0f;

            if (_selectedBall % 2 == 0)
            {
                _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(0).transform.position = _position;
                _rectTransform = _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(0).GetComponent<RectTransform>();
            }
            else
            {
                _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(1).transform.position = _position;
                _rectTransform = _fonsAgafarBoles[_selectedAbac].gameObject.transform.GetChild(1).GetComponent<RectTransform>();
            }

            // z is flattened in anchored space as well, since a world z of 0 can still leave a
            // non-zero local z on the canvas.
            _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
            _lastAnchoredPosition.z = 0f;
            _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
        }

        // Si hem deixat anar una bola de l'abac per eliminar-la, aquesta seguiŕa el ratoli fins a quan l'alliberem.
        if (_selectedAbacBall != -1 && !_haDemanatAjuda1)
        {

            _position = Input.mousePosition;
            _position.z = 0.0f;
            _position = _mainCamera.ScreenToWorldPoint(_position);

            _position.z = 0f;

            // Same following for the abacus ball, found by its code as in OnBallAbacSelected;
            // skipped once help is marked.
            _abac[(_selectedAbacBall / 100) - 1].transform.GetChild((_selectedAbacBall % 100) + 1).transform.position = _position;
            _rectTransform = _abac[(_selectedAbacBall / 100) - 1].transform.GetChild((_selectedAbacBall % 100) + 1).GetComponent<RectTransform>();

            _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
            _lastAnchoredPosition.z = 0f;
            _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
        }

        // Activar el botó de validació en el moment que el valor de les caixes per escriure siguin diferents al resultat de cada abac (comprobar a priori que el resultat no sigui el de
        // la taula i que les caixes estiguin plenes) es mira segons el numero de boles amb la seguent funció:
        if (_statements[CurrentStatement]._boles == 1)
        {
            // Mode 1: both abacuses must differ from the statement number and both boxes hold
            // text; correctness is left to IsInputOk.
            if (_actualResult[0] != _statements[CurrentStatement]._enunciatAbacs && _actualResult[1] != _statements[CurrentStatement]._enunciatAbacs && !String.IsNullOrEmpty(_abacTextbox[0].text) && !String.IsNullOrEmpty(_abacTextbox[1].text))
            {
                SubmitButton.gameObject.SetActive(true);
            }
            else
            {
                SubmitButton.gameObject.SetActive(false);
            }
        }
        else if (_statements[CurrentStatement]._boles == 2)
        {
            // Mode 2: the same test over all three abacuses.
            if (_actualResult[0] != _statements[CurrentStatement]._enunciatAbacs && _actualResult[1] != _statements[CurrentStatement]._enunciatAbacs && _actualResult[2] != _statements[CurrentStatement]._enunciatAbacs && !String.IsNullOrEmpty(_abacTextbox[0].text) && !String.IsNullOrEmpty(_abacTextbox[1].text) && !String.IsNullOrEmpty(_abacTextbox[2].text))
            {
                SubmitButton.gameObject.SetActive(true);
            }
            else
            {
                SubmitButton.gameObject.SetActive(false);
            }
        }
        else
        {
            // Counter mode: abacus 0 must hold at least one ball (neither 0 nor -1) and its box
            // some text.
            SubmitButton.gameObject.SetActive(_actualResult[0] != 0 && _actualResult[0] != -1 && _abacTextbox[0].text.Length != 0);
        }
    }


}
