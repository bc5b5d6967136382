using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Core.Contents;

public class B3Controller : Applet
{
    #region variables

    private const string ID_STATEMENT_TEXT_ENUNCIAT_PACK_1 = "S672";
    private const string ID_STATEMENT_TEXT_ENUNCIAT_PACK_2 = "S674";
    private const string ID_STATEMENT_TEXT_ENUNCIAT_PACK_3 = "S992";

    // informació que ens defineix cada statement
    // - sprites de les boles que s'han de ficar al forat 1 i 2
    // - la resposta correcta
    [Header("ATRIBUTS ACTIVITAT")]
    [SerializeField]
    Statement[] _statements;
    // Elements per moure en l'applet
    [SerializeField]
    private GameObject[] _numberBalls;
    // Posició que fa referència el forat 1, quan s'arrossega una bola fins a GoalPositions1 voldrà dir que l'estem ficant dins el forat 1
    [SerializeField]
    private Transform[] _goalPositions1;
    // Mateix que GoalPositions1 però per al forat 2 - les mateixes boles es poden arrossegar fins a dins del forat 1 o 2
    [SerializeField]
    private Transform[] _goalPositions2;
    // Distància considerada per saber si la bola s'ha deixat anar dins del forat 1 o 2
    [SerializeField]
    private float _goalSize;

    private bool _isReady;
    private bool _helpUsed;
    // Ens guarda l'índex de la bola seleccionada per aplicar-li canvis from methods: TRIGGERS
    private int _selectedBall;
    // Ens guarda quines boles estan blocades i no es poden modificar
    [SerializeField]
    private bool[] _lockedBalls;
    // Ens guarda quines posicions estan blocades i no es poden modificar
    [SerializeField]
    private bool[] _lockedPositions;

    private Vector2 _lastMousePosition;

    // Guardem els resultats introduïts per l'usuari per comparar la resposta en el cas que el boto CHECK sigui premut
    [SerializeField]
    private Sprite[] _result1;
    [SerializeField]
    private Sprite[] _result2;

    // Guardem les posicions originals de les boles dins l'escena per poder replicar-ho quan el boto RETRY sigui premut
    [SerializeField]
    private Transform[] _originPositions;

    [SerializeField]
    private Image[] _box1Title;
    [SerializeField]
    private Image[] _box2Title;
    [SerializeField]
    private Transform[] _boxesGoals;

    // BALLS DE LES BOXES
    [SerializeField]
    private Image[] _box1Balls;
    [SerializeField]
    private Image[] _box2Balls;

    // PEL PACK 3 /////////////////

    // Residuals del resultat de l'usuari per la comprovació de la resposta. Poden ser 0 o 1 si existeix una bola en aquella posició
    private int _result1p3;
    private int _result2p3;

    // Posicio de la bola blocada1
    [SerializeField]
    private Transform _goalPositions1p3;
    // Posicio de la bola blocada2
    [SerializeField]
    private Transform _goalPositions2p3;
    // PEL PART 3 /////////////////

    [SerializeField]
    private GameObject _reset_btn1;
    [SerializeField]
    private GameObject _reset_btn2;
    private Camera _mainCamera;
    private RectTransform _rectTransform;
    // Ens guardem la
    // anchoredPosition3D de l'ultim frame mentres l'usuari
    // està arrosegant la bola per deixar el valor en z de la posició a 0
    private Vector3 _lastAnchoredPosition;
    #endregion

    #region mono
    void Start()
    {
        base.OnInit();
        _selectedBall = -1;
        _isReady = true;

        // Results are indexed by ball, one slot per ball. A null slot means that ball is not in
        // that box.
        _result1 = new Sprite[_numberBalls.Length];
        _result2 = new Sprite[_numberBalls.Length];
        _mainCamera = Camera.main;

        // -1 marks an empty hole in pack 3, where each box holds a single ball index instead of
        // sprite slots.
        _result2p3 = -1;
        _result1p3 = -1;

        Cursor.visible = true;

        // -Vector2.one is the "no drag yet" sentinel, so the first Update after a selection does
        // not jump the ball.
        _lastMousePosition = -Vector2.one;

        ///// PEL PART 3 ////
        if (CurrentPack == 2)
        {
            _goalPositions1p3.gameObject.SetActive(true);
            _goalPositions2p3.gameObject.SetActive(true);
            _box1Title[0].gameObject.SetActive(false);
            _box2Title[0].gameObject.SetActive(false);
            for (int i = 0; i < _numberBalls.Length; i++)
            {
                _numberBalls[i].SetActive(false);
                if (i >= 2 && i <= 5)
                {
                    _numberBalls[i].SetActive(true);
                }
            }

            _reset_btn1.SetActive(false);
            _reset_btn2.SetActive(false);
        }
        ///// PEL PART 3 ////

        LoadStatement();
    }
    #endregion

    #region input callbacks

    /// <summary>
    /// Funció que detecta quina bola s'ha fet el trigger - identificada per index- 
    /// - la mou al últim lloc de l'scène per evitar problemes amb l'ordre visual
    /// - l'elimina del forat on estigui dins per evitar problemes en calcular la correctitud de l'statement
    /// </summary>
    /// <param name="index"></param>
    public void OnBallSelected(int index)
    {

        // In pack 2 the ball index is shifted by 2 to match _lockedBalls, which is sized from the
        // four statement sprites.
        if (!_isReady || (CurrentPack != 2 && _lockedBalls[index]) || (CurrentPack == 2 && _lockedBalls[index - 2]))
        {
            // si l'applet no ha acabat o la bola seleccionada està blocada per l'ajut es surt.
            return;
        }

        bool isBallAssociatedToGoal = false;
        int goalIndex = 0;

        _selectedBall = index;
        // Moving the ball to last sibling draws it over the other UI elements while it is dragged.
        _numberBalls[_selectedBall].transform.SetAsLastSibling();

        // comprovem si a l'hora d'agafar la bola ja estava dins d'algún forat, en aquest cas la eliminem de la llista d'sprites results
        // perquè s'haurà de tornar a calcular el resultat amb la nova resposta de l'usuari
        while (!isBallAssociatedToGoal && goalIndex < _boxesGoals.Length)
        {

            if (IsGoalPosition(goalIndex))
            {

                if (goalIndex == 0)
                {
                    if (CurrentPack == 2)
                    {
                        _result1p3 = -1;
                    }
                    else
                        _result1[index] = null;
                }
                if (goalIndex == 1)
                {
                    if (CurrentPack == 2)
                    {
                        _result2p3 = -1;
                    }
                    else
                        _result2[index] = null;
                }
                isBallAssociatedToGoal = true;
            }
            else
                goalIndex++;
        }
    }

    /// <summary>
    /// Funcio que detecta quina bola s'ha deixat anar, calcula la distància entre cada bola i les posicions dels forats - mitjançant el mètode IsGoalPosition -, calcula si la bola està dins o no
    /// i estableix els canvis/cridades al métodes que pertoco.
    /// </summary>
    public void OnBallDeselected()
    {
        if (_selectedBall == -1)
        {
            return;
        }

        bool isAplicableGoalPosition = true;
        for (int i = 0; i < _boxesGoals.Length; i++)
        {
            if (IsGoalPosition(i)) // si es deixa anar a la zona del forat
            {

                if (CurrentPack != 2)
                {
                    // _lockedPositions holds hole 1 slots first, then hole 2 slots offset by
                    // _goalPositions2.Length. A slot fixed by the hint cannot be overwritten.
                    if (i == 1 && _lockedPositions[_selectedBall + _goalPositions2.Length] || i == 0 && _lockedPositions[_selectedBall])
                    {
                        isAplicableGoalPosition = false;
                        break;
                    }
                }


                if (CurrentPack == 2)
                {
                    // An occupied unlocked hole in pack 2 has its current ball sent home, so the
                    // new one replaces it. A locked hole rejects the drop.
                    if (i == 0 && _result1p3 != -1)
                    {
                        if (_lockedPositions[0])
                        {
                            isAplicableGoalPosition = false;
                            break;
                        }
                        else
                            _numberBalls[_result1p3].transform.position = _originPositions[_result1p3].position;
                    }
                    if (i == 1 && _result2p3 != -1)
                    {
                        if (_lockedPositions[1])
                        {
                            isAplicableGoalPosition = false;
                            break;
                        }
                        else
                            _numberBalls[_result2p3].transform.position = _originPositions[_result2p3].position;
                    }
                }

                // si intentem posar-ne una quan ja n'hi ha una allà que està blocada, no deixem posar-la i la tornem al seu lloc inicial
                if (CurrentPack == 2 && _lockedPositions[i])
                {
                    isAplicableGoalPosition = false;
                    break;
                }

                PutBallOnGoal(i);
                isAplicableGoalPosition = true;
                break;
            }
            else
                isAplicableGoalPosition = false;
        }

        if (!isAplicableGoalPosition)
        {
            // A drop outside any hole, or onto a locked one, sends the ball back to its origin.
            _numberBalls[_selectedBall].transform.position = _originPositions[_selectedBall].position;
        }

        _selectedBall = -1;
        _lastMousePosition = -Vector2.one;
    }


    private bool IsGoalPosition(int i)
    {
        if (_selectedBall == -1)
        {
            return false;
        }

        Vector3 ballPosition = _numberBalls[_selectedBall].transform.position;
        Vector3 goalPosition = _boxesGoals[i].position;

        // Only x and y count. The squared distance is compared to _goalSize directly, so _goalSize
        // is a squared radius. For example, a value of 4 accepts drops within 2 units.
        Vector3 dist = ballPosition - goalPosition;
        dist.z = 0;
        if (dist.sqrMagnitude < _goalSize)
        {
            return true;
        }

        return false;
    }

    private void PutBallOnGoal(int i)
    {
        if (CurrentPack == 2)
        {
            if (i == 0)
            {
                _numberBalls[_selectedBall].transform.position = _goalPositions1p3.position;
                _result1p3 = _selectedBall;
            }
            else
            {
                _numberBalls[_selectedBall].transform.position = _goalPositions2p3.position;
                _result2p3 = _selectedBall;
            }
        }
        else
        {
            if (i == 0)
            {
                // Posem la bola dins del forat
                _numberBalls[_selectedBall].transform.position = _goalPositions1[_selectedBall].position;
                _result1[_selectedBall] = _numberBalls[_selectedBall].GetComponent<Image>().sprite;
            }
            else
            {
                // Posem la bola dins del forat
                _numberBalls[_selectedBall].transform.position = _goalPositions2[_selectedBall].position;
                _result2[_selectedBall] = _numberBalls[_selectedBall].GetComponent<Image>().sprite;
            }
        }
        // Clearing the selection here ends the drag in Update, including when the hint calls this.
        _selectedBall = -1;

    }

    /// <summary>
    /// Calcula si l'usuari ha posat les boles cap a la posició que pertoca
    /// </summary>
    /// <returns></returns>
    private bool IsInputOk()
    {
        if (CurrentPack == 2)
        {
            // In pack 2 both holes must be filled. The correct ball for each hole is the one whose
            // sprite equals the first title sprite of that box.
            if (_result1p3 == -1 || _result2p3 == -1)
            {
                return false;
            }
            // Ens mirem si la bola que hem col·locat al forat1 és correcta
            if (_numberBalls[_result1p3].GetComponent<Image>().sprite != _statements[CurrentStatement]._boxTitle1[0])
            {
                return false;
            }

            if (_numberBalls[_result2p3].GetComponent<Image>().sprite != _statements[CurrentStatement]._boxTitle2[0])
            {
                return false;
            }
            return true; // Forats omplerts i el contingut de totes es correcte per això retornem true per lo comprovacio de SubbmitResult
        }

        // Every ball slot must match the expected sprite, including null where a ball must stay
        // out. This assumes _boxResult1 and _boxResult2 are at least as long as _result1.
        for (int i = 0; i < _result1.Length; i++)
        {
            // comparem la resposta de l'usuari amb la resposta correcta
            if (_result1[i] != _statements[CurrentStatement]._boxResult1[i])
            {
                return false;
            }

            // comparem la resposta de l'usuari amb la resposta correcta
            if (_result2[i] != _statements[CurrentStatement]._boxResult2[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Funció que comprova els resultats de l'usuari i gestiona el feedback de manera que si els resultats no són correctes els retornarà a les posicions inicials
    /// per que l'usuari els pugui tornar a ubicar i provar de nou.
    /// </summary>
    public void SubmitResult()
    {
        if (!_isReady || CurrentState == State.completed)
            return;

        bool isResultOk = IsInputOk();

        LastResult = isResultOk;

        StartCoroutine(ResultAnimation(isResultOk));
    }

    /// <summary>
    /// Funcio que espera 3 segons i torna les boles posades incorrectament a la posició inicial
    /// </summary>
    /// <returns></returns>
    private IEnumerator ResultAnimation(bool isResultOk)
    {
        // Input stays blocked during the 3 s delay and the wrong-ball reset. It is re-enabled
        // after the catch, so an exception does not leave the applet stuck.
        _isReady = false;

        yield return new WaitForSeconds(3); // esperem tres segons

        try
        {
            if (!isResultOk)
            {
                if (CurrentPack == 2)
                {
                    // Tornem a la posicio les boles posades incorrectament
                    if (_result1p3 != -1 && _numberBalls[_result1p3].GetComponent<Image>().sprite != _statements[CurrentStatement]._boxTitle1[0])
                    {
                        _numberBalls[_result1p3].transform.position = _originPositions[_result1p3].position;
                    }
                    if (_result2p3 != -1 && _numberBalls[_result2p3].GetComponent<Image>().sprite != _statements[CurrentStatement]._boxTitle2[0])
                    {
                        _numberBalls[_result2p3].transform.position = _originPositions[_result2p3].position;
                    }
                }
                else
                {
                    for (int i = 0; i < _result1.Length; i++)
                    {
                        // The condition uses <=, which lets i equal the array length. An exception
                        // from that lands in the catch below and is logged.
                        if (i <= _statements[CurrentStatement]._boxResult1.Length && _result1[i] != _statements[CurrentStatement]._boxResult1[i]) // comparem la resposta de l'usuari amb la resposta correcta
                        {
                            _numberBalls[i].transform.position = _originPositions[i].position;
                            _result1[i] = null;
                        }
                    }
                    for (int i = 0; i < _result2.Length; i++)
                    {
                        if (i <= _statements[CurrentStatement]._boxResult2.Length && _result2[i] != _statements[CurrentStatement]._boxResult2[i]) // comparem la resposta de l'usuari amb la resposta correcta
                        {
                            _numberBalls[i].transform.position = _originPositions[i].position;
                            _result2[i] = null;
                        }

                    }
                }
            }
        }
        catch
        {
            string errorString = "Error on ResultAnimation Coroutine";
            CrashlyticsHelper.Log(errorString
                + "\n Current statement:" + CurrentStatement.ToString()
                + "\n Current pack: " + CurrentPack.ToString()
                + "\n Total statements: " + _statements.Length.ToString()
                + "\n Result1p3 (index to acces both numberBalls and originPositions): " + _result1p3.ToString()
                + "\n Result2p3 (index to acces both numberBalls and originPositions): " + _result2p3.ToString()
                + "\n Number balls length: " + _numberBalls.Length.ToString()
                + "\n Origin positions length: " + _originPositions.Length.ToString());

            CrashlyticsHelper.LogException(new System.Exception(errorString));
        }

        _isReady = true;
    }
    #endregion
    #region managing input
    private void Update()
    {
        if (_selectedBall != -1)
        {
            if (_lastMousePosition != -Vector2.one)
            {
                // Dragging starts only on the second frame after selection, once
                // _lastMousePosition is valid.
                _numberBalls[_selectedBall].transform.position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
                _rectTransform = _numberBalls[_selectedBall].GetComponent<RectTransform>();
                _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
                // ScreenToWorldPoint picks up the camera's z. Flattening anchored z to 0 keeps the
                // ball on the canvas plane.
                _lastAnchoredPosition.z = 0;
                _rectTransform.anchoredPosition3D = _lastAnchoredPosition;

            }
            _lastMousePosition = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
        }
    }
    #endregion

    /// <summary>
    /// Funció que carrega la informació del StatementData indici CurrentStatement i la presenta per pantalla - carregant els sprites corresponents -
    /// Al final crida ResetBalls per tornar les boles a la posició inicial.
    /// </summary>
    protected override void LoadStatement()
    {
        if (CurrentStatement > 0)
        {
            // Before advancing, the previous statement's sizes tell how many box preview balls to
            // hide. This must run before base.LoadStatement changes CurrentStatement.
            if (CurrentPack == 2)
            {
                for (int i = 0; i < _numberBalls.Length; i++)
                {
                    _numberBalls[i].transform.position = _originPositions[i].position;
                }
                for (int i = 0; i < _statements[CurrentStatement - 1]._boxResult1.Length; i++)
                {
                    _box1Balls[i].gameObject.SetActive(false);
                }
                for (int i = 0; i < _statements[CurrentStatement - 1]._boxResult2.Length; i++)
                {
                    _box2Balls[i].gameObject.SetActive(false);
                }
                _result1p3 = -1;
                _result2p3 = -1;
            }
            else
            {
                // resetejem l'array d'usuari i posem la bola a l'estat inicial
                for (int i = 0; i < _numberBalls.Length; i++)
                {
                    _result1[i] = null;
                    _result2[i] = null;
                    _numberBalls[i].transform.position = _originPositions[i].position;
                }
                // Extra title images from index 1 are hidden each statement and re-enabled below
                // only when the new statement has them. Index 0 always stays visible.
                _box1Title[1].gameObject.SetActive(false);
                _box2Title[1].gameObject.SetActive(false);
            }


            _helpUsed = false;
        }

        base.LoadStatement();

        if (CurrentPack == 2)
        {
            // Balls 2 to 5 take statement sprites 0 to 3, so each statement in this pack needs at
            // least four sprites.
            for (int i = 2; i < 6; i++)
            {
                _numberBalls[i].GetComponent<Image>().sprite = _statements[CurrentStatement]._statementSprites[i - 2];
            }

            for (int i = 0; i < _statements[CurrentStatement]._boxResult1.Length; i++)
            {
                _box1Balls[i].gameObject.SetActive(true);
                _box1Balls[i].GetComponent<Image>().sprite = _statements[CurrentStatement]._boxResult1[i];
                _box1Balls[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }

            for (int i = 0; i < _statements[CurrentStatement]._boxResult2.Length; i++)
            {
                _box2Balls[i].gameObject.SetActive(true);
                _box2Balls[i].GetComponent<Image>().sprite = _statements[CurrentStatement]._boxResult2[i];
                _box2Balls[i].GetComponent<Image>().color = new Color32(255, 255, 255, 255);
            }

            // Pack 2 has two locks, one per hole. The other packs have one lock per slot in each
            // hole.
            _lockedPositions = new bool[2];
            for (int i = 0; i < _lockedPositions.Length; i++)
            {
                _lockedPositions[i] = false;
            }
        }
        else
        {
            // carreguem l'index de la sprite i l'assignem a la bola que pertoqui
            for (int i = 0; i < _statements[CurrentStatement]._statementSprites.Count; i++)
            {
                _numberBalls[i].GetComponent<Image>().sprite = _statements[CurrentStatement]._statementSprites[i];
            }

            // carreguem el titol que toqui a la box1 
            for (int i = 0; i < _statements[CurrentStatement]._boxTitle1.Length; i++)
            {
                if (i > 0)
                {
                    _box1Title[i].gameObject.SetActive(true);
                }
                _box1Title[i].GetComponent<Image>().sprite = _statements[CurrentStatement]._boxTitle1[i];
            }

            // carreguem el titol que toqui a la box2
            for (int i = 0; i < _statements[CurrentStatement]._boxTitle2.Length; i++)
            {
                if (i > 0)
                {
                    _box2Title[i].gameObject.SetActive(true);
                }
                _box2Title[i].GetComponent<Image>().sprite = _statements[CurrentStatement]._boxTitle2[i];
            }

            _lockedPositions = new bool[_goalPositions1.Length + _goalPositions2.Length];
            for (int i = 0; i < _lockedPositions.Length; i++)
            {
                _lockedPositions[i] = false;
            }
        }
        // Ball locks are sized by the statement's sprite count. The hint locks by ball index, so
        // the sprite count must cover every ball used.
        _lockedBalls = new bool[_statements[CurrentStatement]._statementSprites.Count];
        for (int i = 0; i < _lockedBalls.Length; i++)
        {
            _lockedBalls[i] = false;
        }

        // canviem el text de l'enunciat
        if (IsFirstStatement)
            StatementTextComponent.Translator.SetImmediate(TextEnunciat(), null);

        ResetBalls();
    }

    private string TextEnunciat()
    {
        switch (CurrentPack)
        {
            case 0:
                return ID_STATEMENT_TEXT_ENUNCIAT_PACK_1;
            case 1:
                return ID_STATEMENT_TEXT_ENUNCIAT_PACK_2;
            case 2:
                return ID_STATEMENT_TEXT_ENUNCIAT_PACK_3;
            default:
                return ID_STATEMENT_TEXT_ENUNCIAT_PACK_3;

        }

    }

    /// <summary>
    /// Torna les boles a la posició inicial i buida els forats 1 i 2.
    /// </summary>
    public void ResetBalls()
    {
        if (CurrentPack == 2)
        {
            for (int i = 0; i < _numberBalls.Length; i++)
            {
                _numberBalls[i].transform.position = _originPositions[i].position;

                _numberBalls[i].transform.position = _originPositions[i].position;
            }
            _result1p3 = -1;
            _result2p3 = -1;
        }
        else
        {
            // per cada bola, posem la bola a l'estat inicial (a la posició inicial) i resetejem la info del sprite desat dins l'array results de la bola i boxe que pertoqui
            for (int i = 0; i < _numberBalls.Length; i++)
            {
                if (_result1[i] != null)
                {
                    _numberBalls[i].transform.position = _originPositions[i].position;
                    _result1[i] = null;
                }
                if (_result2[i] != null)
                {
                    _numberBalls[i].transform.position = _originPositions[i].position;
                    _result2[i] = null;
                }
            }
        }
        _selectedBall = -1;
    }

    public void ResetForat1()
    {
        if (!_isReady)
        {
            return;
        }

        for (int i = 0; i < _numberBalls.Length; i++)
        {
            // Slot locks from the hint keep hint-placed balls in hole 1 when it is reset.
            if (_result1[i] != null && !_lockedPositions[i])
            {
                _numberBalls[i].transform.position = _originPositions[i].position;
                _result1[i] = null;
            }
        }
    }

    public void ResetForat2()
    {
        if (!_isReady)
        {
            return;
        }

        for (int i = 0; i < _numberBalls.Length; i++)
        {
            // Hole 2 locks start after the hole 1 block, offset by _goalPositions2.Length, the
            // same way OnBallDeselected indexes them.
            if (_result2[i] != null && !_lockedPositions[i + _goalPositions2.Length])
            {
                _numberBalls[i].transform.position = _originPositions[i].position;
                _result2[i] = null;
            }
        }
    }

    #region auxiliar methods

    /// <summary>
    /// Crida el métode del pare, comprova les cases de l'usuari i col·loca/mou les boles a les posicions correctes
    /// per que l'estat actual de l'escena sigui igual que l'statement actual
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        base.HelpAction(calledByHelper);

        if (CurrentPack != 2)
        {
            // The hint first sends every wrongly placed ball home, then places one missing correct
            // ball, trying hole 1 before hole 2, and locks it.
            for (int i = 0; i < _result1.Length; i++)
            {
                if (_result1[i] != _statements[CurrentStatement]._boxResult1[i]) // comparem la resposta de l'usuari amb la resposta correcta
                {
                    _numberBalls[i].transform.position = _originPositions[i].position;
                    _result1[i] = null;
                }
                if (_result2[i] != _statements[CurrentStatement]._boxResult2[i]) // comparem la resposta de l'usuari amb la resposta correcta
                {
                    _numberBalls[i].transform.position = _originPositions[i].position;
                    _result2[i] = null;
                }
            }
            _helpUsed = false;
            for (int i = 0; i < _numberBalls.Length; i++)
            {
                if (_result1[i] == null && _statements[CurrentStatement]._boxResult1[i] != null)
                {
                    _selectedBall = i;
                    _lockedBalls[i] = true;
                    _lockedPositions[_selectedBall] = true;
                    PutBallOnGoal(0);
                    _helpUsed = true;
                    break;
                }
            }

            if (!_helpUsed)
            {
                for (int i = 0; i < _numberBalls.Length; i++)
                {
                    if (_result2[i] == null && _statements[CurrentStatement]._boxResult2[i] != null)
                    {
                        _selectedBall = i;
                        _lockedBalls[i] = true;
                        _lockedPositions[_selectedBall + _goalPositions2.Length] = true;
                        PutBallOnGoal(1);
                        _helpUsed = true;
                        break;
                    }
                }
            }
            // _helpUsed stays true even when nothing was left to place. It is reset in
            // LoadStatement and before each hint's placement.
            _helpUsed = true;

            return;
        }

        //Si té la part de la imatge que no queda bé fica la bola que no toca
        if (_result1p3 != -1)
        {
            if (_numberBalls[_result1p3].GetComponent<Image>().sprite != _statements[CurrentStatement]._boxTitle1[0])
            {
                _numberBalls[_result1p3].transform.position = _originPositions[_result1p3].position;
                _result1p3 = -1;
            }

        }
        if (_result2p3 != -1)
        {
            if (_numberBalls[_result2p3].GetComponent<Image>().sprite != _statements[CurrentStatement]._boxTitle2[0])
            {
                _numberBalls[_result2p3].transform.position = _originPositions[_result2p3].position;
                _result2p3 = -1;
            }
        }

        //Verifiquem que tingui un valor assignat en la bola que representa la Bola posada incorrectament per evitar
        //crides a una posició del array boxResult* inexistent
        if (_result1p3 == -1)
        {
            for (int i = 0; i < _numberBalls.Length; i++)
            {
                if (_numberBalls[i].GetComponent<Image>().sprite == _statements[CurrentStatement]._boxTitle1[0])
                {
                    _selectedBall = i;
                    // Balls that match here must be among indices 2 to 5, otherwise i - 2 falls
                    // outside _lockedBalls.
                    _lockedBalls[i - 2] = true;
                    _lockedPositions[0] = true;
                    PutBallOnGoal(0);
                    break;
                }
            }
        }
        else if (_numberBalls[_result1p3].GetComponent<Image>().sprite != _statements[CurrentStatement]._boxTitle1[0])
        {
            for (int i = 0; i < _numberBalls.Length; i++)
            {
                if (_numberBalls[i].GetComponent<Image>().sprite == _statements[CurrentStatement]._boxTitle1[0])
                {
                    _numberBalls[_result1p3].transform.position = _originPositions[_result1p3].position;
                    _selectedBall = i;
                    _lockedBalls[i - 2] = true;
                    _lockedPositions[0] = true;

                    PutBallOnGoal(0);
                    break;
                }
            }
        }
        else if (_result2p3 == -1)
        {
            for (int i = 0; i < _numberBalls.Length; i++)
            {
                if (_numberBalls[i].GetComponent<Image>().sprite == _statements[CurrentStatement]._boxTitle2[0])
                {
                    _selectedBall = i;
                    _lockedBalls[i - 2] = true;
                    _lockedPositions[1] = true;
                    PutBallOnGoal(1);
                    break;
                }
            }
        }
        else if (_numberBalls[_result2p3].GetComponent<Image>().sprite != _statements[CurrentStatement]._boxTitle2[0])
        {
            for (int i = 0; i < _numberBalls.Length; i++)
            {
                if (_numberBalls[i].GetComponent<Image>().sprite == _statements[CurrentStatement]._boxTitle2[0])
                {
                    _numberBalls[_result2p3].transform.position = _originPositions[_result2p3].position;
                    _lockedBalls[i - 2] = true;
                    _lockedPositions[1] = true;
                    _selectedBall = i;
                    PutBallOnGoal(1);
                    break;
                }
            }
        }
        _helpUsed = true;
    }
    #endregion

    #region auxiliar classes
    // Definim l'estructura dels statements - en aquest cas per cada statement ens farà falta un llistat de sprites per cada bola de l'statement, un sprite amb la resposta correcta per a la caixa 1 i un altre per a la caixa 2.
    [System.Serializable]
    private struct Statement
    {
        public List<Sprite> _statementSprites;
        public Sprite[] _boxTitle1;
        public Sprite[] _boxTitle2;
        public Sprite[] _boxResult1;
        public Sprite[] _boxResult2;
    }
    #endregion
}
