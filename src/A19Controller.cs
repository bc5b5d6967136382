/*
 * Runs a number-pairing activity in which balls carrying values fill a fixed set of screen slots
 * and the player selects two whose values fit the current statement's rule: a target sum, one
 * value being double or triple the other, or a product from the pack's multiplication tables.
 * Start and LoadStatement prepare a statement, DelayedStartStatement builds its number pool and
 * places the initial balls, and CloseWolfMessage starts the tutorial and the timed spawn
 * coroutine. Each pair goes from SelectBall to Sumar. A correct pair advances the counter bar
 * through UpdateBarAnimation, and a full bar or a full set of slots ends the statement through
 * ManageResult. The flags _stopBalls, _lockBalls, _lockHelp and _helpIsCalling, together with
 * _occupedPositions, _ballsInMap and _ballsSelected, are shared by all these steps, so each step
 * sets or clears them in a set order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using Core.Contents;
using Core.TranslationModule.Components;
using Contents.Tools;

public class A19Controller : Applet
{
    /// <summary>
    /// Seconds between spawned balls. LoadStatement moves it along the steps 0.5, 1, 2, 3, 4, 5, so
    /// from the starting 3.0 a fast player sees 2.0, then 1.0, then 0.5.
    /// </summary>
    private float _timeEachBallFallsDown = 3.0f;

    /// <summary>
    /// Correct pairs needed to fill the bar, because each pair adds 1/_numOfSumms of fill.
    /// LoadStatement keeps it between 6 and 14 in steps of 2.
    /// </summary>
    private int _numOfSumms = 6;

    /// <summary>
    /// False while ManageResultCoroutine is waiting, so a second ManageResult call in that window
    /// starts no second submit.
    /// </summary>
    private bool _isReady = true;

    private bool _isTutorialActive = true;

    private bool _lockBalls = true;

    private bool _firstStatement = true;

    /// <summary>
    /// Id of the tutorial partner ball for ball 0. It stays -1 until CreateOneBall finds a ball
    /// whose value pairs with ball 0.
    /// </summary>
    private int _ball2IdTutorial = -1;

    /// <summary>
    /// Counts timed spawns only; initial balls are not counted. Starting at 20 puts the first
    /// LoadStatement call between the 18 and 25 limits, so the first statement leaves the pace
    /// unchanged.
    /// </summary>
    private int _numBallsCreated = 20;

    /// <summary>
    /// Cleared to false by Sumar, LoadStatement and HelpAction.
    /// </summary>
    public bool IsInflateSoundPlaying { get; set; }

    public bool IsPopSoundPlaying { get; set; }

    /// <summary>
    /// Pair size: Sumar reads elements 0 and 1 of _ballsSelected, so any value other than 2 changes
    /// what a full selection means.
    /// </summary>
    private int _numOfSelectableBalls = 2;

    /// <summary>
    /// Read by CurrentStatement only in Add packs; Multiplication packs build their statement in
    /// GenerateRndStatement instead.
    /// </summary>
    [Header("ATRIBUTS ACTIVITAT")]
    [Header("--Numeros: ordenats de petit a gran")]
    [Header("--Sum Value: 10->suma10 / n->suma n / -2->Dobles / -3->Triples")]
    [Header("--Time each ball falls down: temps en segons entre ball i ball")]
    [Header("--Num of sums: numero de sumes que s'han de realitzar per superar un statement")]
    [Header("--Wolf Message Id: 0->suma/1->dobles")]
    [SerializeField]
    public Statement[] _statement;

    /// <summary>
    /// Indexed by CurrentPack. The mode picks the pairing rule, and
    /// _mStatements[CurrentStatement]._taules lists the tables used in Multiplication mode.
    /// </summary>
    [SerializeField]
    public PackData[] _packData;

    /// <summary>
    /// When true, the spawn coroutine skips creating balls. It is set while a pair is checked,
    /// during the tutorial and during a help restart.
    /// </summary>
    [SerializeField]
    bool _stopBalls;

    /// <summary>
    /// Fixed ball slots. A ball takes the first free slot and frees it when Sumar, OnPackIsReset or
    /// HelpAction removes the ball.
    /// </summary>
    [SerializeField]
    OccupedPositions[] _occupedPositions;

    /// <summary>
    /// The same random colour index reads both this array and _ballExplsion, so _ballExplsion needs
    /// at least as many entries.
    /// </summary>
    [SerializeField]
    Sprite[] _ballSprites;

    [SerializeField]
    Sprite[] _ballExplsion;

    [SerializeField]
    Image _summCounter;

    [SerializeField]
    GameObject _handClick;

    [SerializeField]
    GameObject _ballPrefab;

    [SerializeField]
    GameObject _wolfPanel;

    [SerializeField]
    SoundTextTranslator _helpMessage;

    [SerializeField]
    GameObject _helpEggs;

    [SerializeField]
    TextTranslator _statementText;

    [SerializeField]
    SoundTextTranslator _wolfMsg;

    [SerializeField]
    A19.MultiplicationHelp _helpMultiplication;

    [SerializeField]
    Transform _ballsContainer;

    [SerializeField]
    Transform _targetBallCenter;

    /// <summary>
    /// Balls on screen, keyed by Id. Because _currentBallId restarts at 0 on every reset, key 0 is
    /// always the first initial ball, which the tutorial relies on.
    /// </summary>
    Dictionary<int, A19.Ball> _ballsInMap;

    List<A19.Ball> _ballsSelected;

    /// <summary>
    /// Pool of statement values still to be placed by CreateInitialBalls; each placed value is
    /// removed, so every statement value appears once at the start.
    /// </summary>
    List<int> _randomToUseNumbers;

    bool _helpUsed;
    /// <summary>
    /// Alternates timed spawns between the upper and lower half of the sorted statement numbers.
    /// </summary>
    bool _halfUp;
    /// <summary>
    /// Outcome handed to LastResult by ManageResultCoroutine: true only when the bar fills, false
    /// when a ball cannot be placed.
    /// </summary>
    bool _result;
    /// <summary>
    /// True from a help restart until DelayedStartStatement runs, and CreateOneBall refuses to
    /// create balls in that window.
    /// </summary>
    bool _helpIsCalling;
    /// <summary>
    /// Mirrors the HelpComponent lock; HelpAction returns at once while it is true.
    /// </summary>
    bool _lockHelp;

    int _currentBallId;
    /// <summary>
    /// Last indices used in the upper and lower halves, so CreateBallSetUp never repeats the
    /// previous value of the same half.
    /// </summary>
    int _lastValueIdUp;
    /// <summary>
    /// Incremented by every Sumar call; Update keeps the bar empty while it is still 0.
    /// </summary>
    int _completedBalls;
    int _lastValueIdDown;

    bool _ballFound;

    /// <summary>
    /// Filled with 10 by 10 tables in Start before the first statement can call
    /// GetRndNumberFromTable.
    /// </summary>
    MultiplicationTables _mxTables = new MultiplicationTables();

    Statement _actualStatement;

    /// <summary>
    /// Set in Awake to the last instance woken, giving other components a static handle to this
    /// controller.
    /// </summary>
    public static A19Controller InstanceA19
    {
        get; private set;
    }

    [Serializable]
    public class MStatement
    {
        public int[] _taules;
    }

    public enum GAMEMODE { Add, Multiplication } 

    /// <summary>
    /// _sumValue holds the target sum, or -2 for doubles and -3 for triples; _numeros are the ball
    /// values.
    /// </summary>
    [Serializable]
    public struct Statement
    {
        public int[] _numeros;
        public int _sumValue;
    }

    [Serializable]
    public struct PackData
    {
        public GAMEMODE _gameMode;
        public MStatement[] _mStatements;
    }

    [Serializable]
    struct OccupedPositions
    {
        public Transform _transform;
        public bool _isOccuped;
    }

    void Awake()
    {
        InstanceA19 = this;
    }

    /// <summary>
    /// The order matters: the collections must exist before DelayedStartStatement runs, and
    /// _mxTables must be generated before LoadStatement schedules it. Help stays locked and balls
    /// stay stopped until CloseWolfMessage.
    /// </summary>
    void Start()
    {
        OnInit();

        _ballsInMap = new Dictionary<int, A19.Ball>();
        _ballsSelected = new List<A19.Ball>();

        _stopBalls = true;
        _lockBalls = true;

        _mxTables.GenerateTables(10, 10);
        LoadStatement();

        _wolfPanel.SetActive(true);

        HelpComponent.Lock();
        _lockHelp = true;

        SetStatementText();

        OnSoundButtonClick();
    }

    /// <summary>
    /// Sets the statement line and the wolf message for the current statement. In Multiplication
    /// mode it joins the tables with commas and puts the localized S6 or S2225 word before the last
    /// one, so tables {2,5,10} give "2, 5 &lt;word&gt; 10". The wolf key depends on the table
    /// count: 1, 2 and 8 get their own key, and other counts leave it empty.
    /// </summary>
    private void SetStatementText()
    {
        if (_packData[CurrentPack]._gameMode == GAMEMODE.Multiplication)
        {
            bool triggers;
            string tablesText = string.Empty;
            string tablesTextTranslator = string.Empty;
            string[] tablesWolf = new string[_packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length];
            for (int i = 0; i < _packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length; i++)
            {
                if (i > 0)
                {
                    tablesText += i == _packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length - 1 ? " " + TextTranslator.GetCurrentLanguageValue("S6", 0, out triggers) + " " : ", ";
                    tablesTextTranslator += i == _packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length - 1 ? " " + TextTranslator.GetCurrentLanguageValue("S2225", 0, out triggers) + " " : ", ";
                }
                tablesText += _packData[CurrentPack]._mStatements[CurrentStatement]._taules[i];
                tablesTextTranslator += TextTranslator.ValueToId(_packData[CurrentPack]._mStatements[CurrentStatement]._taules[i]);
                tablesWolf[i] = TextTranslator.ValueToId(_packData[CurrentPack]._mStatements[CurrentStatement]._taules[i]);
            }
            string wolfS = "";
            string statementS = "S1782";
            if(_packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length == 1)
            {
                wolfS = "C176";
                statementS = "S1781";
            }
            if (_packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length == 2)
            {
                wolfS = "C177";
            }
            if (_packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length == 8)
            {
                wolfS = "C209";
            }
            _statementText.AttachedText.text = TextTranslator.GetCurrentLanguageValue(statementS, 0, out triggers) + " " + tablesText;
            StatementTextComponent.Translator.SetImmediate(wolfS, new string[] { tablesTextTranslator });
            _wolfMsg.SetImmediate(wolfS, tablesWolf);
            return;
        }
        // Add mode: a normal target is passed as an argument to the C175 and C179 keys, while -2
        // and -3 use fixed keys with no arguments.
        if (_statement[CurrentStatement]._sumValue != -2 && _statement[CurrentStatement]._sumValue != -3)
        {
            _wolfMsg.SetImmediate("C179", new string[]{ TextTranslator.ValueToId(_statement[CurrentStatement]._sumValue) }); 
            _statementText.SetImmediate("C175", new string[] { TextTranslator.ValueToId(_statement[CurrentStatement]._sumValue) });
            StatementTextComponent.Translator.SetImmediate("C175", new string[] { TextTranslator.ValueToId(_statement[CurrentStatement]._sumValue) });
        }
        else if (_statement[CurrentStatement]._sumValue == -2)
        {
            _wolfMsg.SetImmediate("S86", null);
            _statementText.SetImmediate("S1779", null);
            StatementTextComponent.Translator.SetImmediate("S1779", null);
        }
        else if (_statement[CurrentStatement]._sumValue == -3)
        {
            _wolfMsg.SetImmediate("S88", null);
            _statementText.SetImmediate("S1780", null);
            StatementTextComponent.Translator.SetImmediate("S1780", null);
        }
    }

    /// <summary>
    /// Expects DelayedStartStatement to have run already, because StartTutorial reads
    /// _ballsInMap[0]. The spawn coroutine starts here, but StartTutorial stops it until the first
    /// Sumar.
    /// </summary>
    public void CloseWolfMessage()
    {
        _wolfPanel.SetActive(false);
        _wolfMsg.gameObject.SetActive(false);
        _lockBalls = false;

        StartTutorial();
        CreateRandomBallsOnTime();

        _handClick.SetActive(true);
    }

    private void StartTutorial()
    {
        _handClick.transform.position = _ballsInMap[0].Position + new Vector3(0.2f, -0.8f, 0.0f);
        _stopBalls = true;
    }

    /// <summary>
    /// Places every pool value as a ball, with the slot index equal to the creation order. The
    /// first ball is drawn again and again until some pool value pairs with it. In Add mode with
    /// target 10 and pool {1,3,7,9}, drawing 3 succeeds through 7 because 3+7=10 and the values
    /// differ. With doubles and pool {4,8}, 4*2==8 succeeds.
    /// </summary>
    void CreateInitialBalls()
    {
        System.Random _random = new System.Random();

        int _rndColor;
        int _rndNum = 0;
        int _ballId = 0;

        while(_randomToUseNumbers.Count > 0)
        {
            _rndColor = _random.Next(0, _ballSprites.Length);

            bool _found = false;
            if (_ballId == 0)
            {
                while (!_found)
                {
                    _rndNum = _random.Next(0, _randomToUseNumbers.Count);

                    for (int i = 0; i < _randomToUseNumbers.Count && !_found; i++)
                    {
                        if (_packData[CurrentPack]._gameMode == GAMEMODE.Add)
                        {
                            if (_actualStatement._sumValue != -2 && _actualStatement._sumValue != -3 && _randomToUseNumbers[_rndNum] + _randomToUseNumbers[i] == _actualStatement._sumValue && _randomToUseNumbers[_rndNum] != _randomToUseNumbers[i])
                                _found = true;
                            else if (_actualStatement._sumValue == -2 && (_randomToUseNumbers[_rndNum] * 2 == _randomToUseNumbers[i] || _randomToUseNumbers[i] * 2 == _randomToUseNumbers[_rndNum]))
                                _found = true;
                            else if (_actualStatement._sumValue == -3 && (_randomToUseNumbers[_rndNum] * 3 == _randomToUseNumbers[i] || _randomToUseNumbers[i] * 3 == _randomToUseNumbers[_rndNum]))
                                _found = true;
                        }
                        else if (_packData[CurrentPack]._gameMode == GAMEMODE.Multiplication)
                        {
                            int taula;
                            _found = IsMultiplicationCorrect(_randomToUseNumbers[_rndNum], _randomToUseNumbers[i], out taula);
                        }

                        if (_found)
                            break;
                    }
                }
            }
            else
            {
                _rndNum = _random.Next(0, _randomToUseNumbers.Count);
            }


            // _ballId advances only on success, so a refused ball is retried with the same slot.
            if (CreateOneBall(_rndColor, _rndNum, _ballId, true))
                _ballId++;
            else
                Debug.Log("Bola no creada");
        }
    }

    void CreateRandomBallsOnTime()
    {
        StartCoroutine(CreateBallsOnTimeCoroutine());
    }

    /// <summary>
    /// Reads _timeEachBallFallsDown on every pass, so LoadStatement's changes apply from the next
    /// wait. It stops when the base state reaches completed.
    /// </summary>
    IEnumerator CreateBallsOnTimeCoroutine()
    {
        while (CurrentState != State.completed)
        {
            if(!_stopBalls)
            {
                CreateBallSetUp();
                _numBallsCreated++;
            }

            yield return new WaitForSeconds(_timeEachBallFallsDown);
        }
    }

    /// <summary>
    /// Draws alternately from the upper indices [len/2, len) and the lower indices [0, len/2) of
    /// the statement numbers. With 9 numbers that is indices 4..8, then 0..3, which mixes large and
    /// small values in sorted statements. A full set of slots ends the statement as a failure.
    /// </summary>
    void CreateBallSetUp()
    {
        int _rndColor = UnityEngine.Random.Range(0, _ballSprites.Length);
        int _rndNum = 0;
        int _ballPosition = NewBallPosition();

        if (_halfUp)
        {
            _rndNum = UnityEngine.Random.Range(_actualStatement._numeros.Length / 2, _actualStatement._numeros.Length);
            while (_rndNum == _lastValueIdUp)
            {
                _rndNum = UnityEngine.Random.Range(_actualStatement._numeros.Length / 2, _actualStatement._numeros.Length);
            }

            _lastValueIdUp = _rndNum;

            _halfUp = false;
        }
        else
        {
            _rndNum = UnityEngine.Random.Range(0, _actualStatement._numeros.Length / 2);
            while (_rndNum == _lastValueIdDown)
            {
                _rndNum = UnityEngine.Random.Range(0, _actualStatement._numeros.Length / 2);
            }

            _lastValueIdDown = _rndNum;

            _halfUp = true;
        }


        if (_ballPosition == -1 || !CreateOneBall(_rndColor, _rndNum, _ballPosition, false))
        {
            Debug.Log("Bola no creada");
            _stopBalls = true;
            _result = false;

            ManageResult();
        }
    }

    /// <summary>
    /// Initial balls take their value from the pool and remove it; timed balls read
    /// _actualStatement._numeros by index. During the tutorial, the first new ball whose value
    /// pairs with ball 0 is locked and recorded as the partner, so SelectBall ignores it until ball
    /// 0 has been picked.
    /// </summary>
    bool CreateOneBall(int colorId, int ballValueId, int ballPositionId, bool isInitialball)
    {
        if (_helpIsCalling)
            return false;

        if (ballPositionId != -1)
        {
            A19.Ball _newBall = _ballPrefab.InstantiateAndGet<A19.Ball>(_ballsContainer);
            
            if (isInitialball)
            {
                _newBall.Set(_ballSprites[colorId], _ballExplsion[colorId], _randomToUseNumbers[ballValueId], _currentBallId, _occupedPositions[ballPositionId]._transform.position, ballPositionId, _targetBallCenter);
                _randomToUseNumbers.Remove(_randomToUseNumbers[ballValueId]);
            }
            else
            {
                _newBall.Set(_ballSprites[colorId], _ballExplsion[colorId], _actualStatement._numeros[ballValueId], _currentBallId, _occupedPositions[ballPositionId]._transform.position, ballPositionId, _targetBallCenter);
            }

            _occupedPositions[ballPositionId]._isOccuped = true;

            _ballsInMap[_newBall.Id] = _newBall;
            _currentBallId++;

            if (_isTutorialActive && !_ballFound)
            {
                if (_packData[CurrentPack]._gameMode == GAMEMODE.Add)
                {
                    if (_actualStatement._sumValue != -2 && _actualStatement._sumValue != -3 && _actualStatement._sumValue - _newBall.Value == _ballsInMap[0].Value)
                    {
                        _newBall.IsLocked = true;
                        _ball2IdTutorial = _newBall.Id;
                        _ballFound = true;
                    }
                    else if (_actualStatement._sumValue == -2 && (_ballsInMap[0].Value == _newBall.Value * 2 || _newBall.Value == _ballsInMap[0].Value * 2))
                    {
                        _newBall.IsLocked = true;
                        _ball2IdTutorial = _newBall.Id;
                        _ballFound = true;
                    }
                    else if (_actualStatement._sumValue == -3 && (_ballsInMap[0].Value == _newBall.Value * 3 || _newBall.Value == _ballsInMap[0].Value * 3))
                    {
                        _newBall.IsLocked = true;
                        _ball2IdTutorial = _newBall.Id;
                        _ballFound = true;
                    }
                }
                else
                {
                    int taula;
                    if(_packData[CurrentPack]._gameMode == GAMEMODE.Multiplication && IsMultiplicationCorrect(_ballsInMap[0].Value, _newBall.Value, out taula))
                    {
                        _newBall.IsLocked = true;
                        _ball2IdTutorial = _newBall.Id;
                        _ballFound = true;
                    }
                }
            }

            return true;
        }
        else
        {
            Debug.Log("No caben mes boles. Bola no creada");
            return false;
        }
    }

    /// <summary>
    /// Linear scan that returns the lowest free slot index, or -1 when every slot is occupied.
    /// </summary>
    int NewBallPosition()
    {
        int _ballPosition = 0;
        bool _found = false;

        while(!_found && _ballPosition < _occupedPositions.Length)
        {
            if (!_occupedPositions[_ballPosition]._isOccuped)
                _found = true;
            else _ballPosition++;
        }
        if (_found)
            return _ballPosition;
        else return -1;
    }

    /// <summary>
    /// Clicking a selected ball deselects it, except during the tutorial. The second selection
    /// triggers Sumar. When help is on, the first selection shows the egg aid in Add mode or the
    /// multiplication box otherwise.
    /// </summary>
    public void SelectBall(A19.Ball ball)
    {
        if (_lockBalls || ball.IsLocked)
            return;

        A19.Ball _ballFind = _ballsSelected.Find(x => x.Id == ball.Id);

        if (_ballFind != null)
        {
            if (_isTutorialActive)
                return;

            _ballsSelected.Remove(_ballFind);
            _ballFind.Deselect();

            if (_helpUsed && _ballsSelected.Count == 0)
            {
                if(_packData[CurrentPack]._gameMode == GAMEMODE.Add)
                    ClearHelpMessage();
                else
                    _helpMultiplication.HideHelp();
            }
        }
        else if (_ballsSelected.Count < _numOfSelectableBalls)
        {
            if(_isTutorialActive)
            {
                // During the tutorial only ball 0 and then its partner are accepted. Picking ball
                // 0 moves the hand to the partner and unlocks it.
                if (ball == _ballsInMap[0] || _ball2IdTutorial != -1 && ball == _ballsInMap[_ball2IdTutorial])
                {
                    if (ball == _ballsInMap[0])
                    {
                        _handClick.transform.position = _ballsInMap[_ball2IdTutorial].transform.position + new Vector3(0.2f, -0.8f, 0.0f);

                        _ballsSelected.Add(_ballsInMap[ball.Id]);
                        _ballsInMap[ball.Id].Select();

                        _ballsInMap[_ball2IdTutorial].IsLocked = false;
                    }
                    else if (ball == _ballsInMap[_ball2IdTutorial])
                    {
                        _ballsSelected.Add(_ballsInMap[ball.Id]);
                        _ballsInMap[ball.Id].Select();

                        if (_ballsSelected.Count == _numOfSelectableBalls)
                            Sumar();
                    }
                }
            }
            else
            {
                _ballsSelected.Add(_ballsInMap[ball.Id]);
                _ballsInMap[ball.Id].Select();

                if (_helpUsed && _ballsSelected.Count == 1 )
                {
                    ClearHelpMessage();
                    if(_packData[CurrentPack]._gameMode == GAMEMODE.Add)
                        SetHelpMessage(ball);
                    else if(_packData[CurrentPack]._gameMode == GAMEMODE.Multiplication)
                        SetMultiplicationBox();
                }


                if (_ballsSelected.Count == _numOfSelectableBalls)
                {
                    Sumar();
                    if (_helpUsed)
                        _helpMultiplication.HideHelp();
                }
            }
        }
    }

    /// <summary>
    /// Checks the selected pair. Every call stops spawning and counts an attempt, and the first
    /// call also ends the tutorial. A correct pair locks the balls and help, frees their slots,
    /// removes them from the map and runs the bar coroutine. A wrong pair is deselected and play
    /// resumes at once.
    /// </summary>
    public void Sumar()
    {
        _stopBalls = true;

        bool _correctBall = false;
        IsPopSoundPlaying = false;
        IsInflateSoundPlaying = false;
        _completedBalls++;

        if (_isTutorialActive)
        {
            _isTutorialActive = false;
            _handClick.SetActive(false);
            HelpComponent.Unlock();
            _lockHelp = false;
        }

        if (_ballsSelected.Count == _numOfSelectableBalls)
        {
            if(_packData[CurrentPack]._gameMode == GAMEMODE.Add)
            {
                // With a positive target, 3+7 matches 10. The -2 and -3 rules cannot match here
                // because two positive values never sum to a negative number, so those cases fall
                // through to the next branch.
                if (_ballsSelected[0].Value + _ballsSelected[1].Value == _actualStatement._sumValue)
                {
                    LockResultBalls();
                    HelpComponent.Lock();
                    _lockHelp = true;
                    _correctBall = true;

                    A19.Ball _ball = null;
                    while (_ballsSelected.Count > 0)
                    {
                        _ball = _ballsSelected[_ballsSelected.Count - 1];
                        _ball.transform.SetAsLastSibling();
                        _ball.BallToCenter_suma(_actualStatement._sumValue.ToString());
                        _occupedPositions[_ball.PositionOccuped]._isOccuped = false;
                        _ballsSelected.Remove(_ball);
                        _ballsInMap.Remove(_ball.Id);
                    }
                }
                else if ((_actualStatement._sumValue == -2 && (_ballsSelected[0].Value == _ballsSelected[1].Value * 2 || _ballsSelected[1].Value == _ballsSelected[0].Value * 2)) ||
                        (_actualStatement._sumValue == -3 && (_ballsSelected[0].Value == _ballsSelected[1].Value * 3 || _ballsSelected[1].Value == _ballsSelected[0].Value * 3)))
                {
                    LockResultBalls();
                    HelpComponent.Lock();
                    _lockHelp = true;
                    _correctBall = true;

                    bool _found = false;
                    bool _first = true;
                    // Sends the larger value to the big spot and the smaller to the little one
                    // whichever was picked first: picking 8 and then 4 sends 8 big and 4 little.
                    // With equal values, the first goes little and the second big.
                    while (_ballsSelected.Count > 0)
                    {
                        A19.Ball _ball = _ballsSelected[0];

                        if (_first)
                        {
                            if (_ball.Value > _ballsSelected[1].Value)
                            {
                                _found = true;
                                _ball.transform.SetAsLastSibling();
                                _ball.BallToCenter_big();
                            }
                            else
                            {
                                _ball.transform.SetAsLastSibling();
                                _ball.BallToCenter_little();
                            }
                            _first = false;
                        }
                        else if (!_found)
                        {
                            _ball.transform.SetAsLastSibling();
                            _ball.BallToCenter_big();
                        }
                        else
                        {
                            _ball.transform.SetAsLastSibling();
                            _ball.BallToCenter_little();
                        }

                        _occupedPositions[_ball.PositionOccuped]._isOccuped = false;
                        _ballsSelected.Remove(_ball);
                        _ballsInMap.Remove(_ball.Id);
                    }
                }
            }
            else
            {
                int taula;
                // For balls 3 then 12 with table 4, IsMultiplicationCorrect(12, 3) finds 3*4==12
                // and returns 4, and the label becomes "3x4=12".
                if(_packData[CurrentPack]._gameMode == GAMEMODE.Multiplication && IsMultiplicationCorrect(_ballsSelected[1].Value, _ballsSelected[0].Value, out taula))
                {
                    LockResultBalls();
                    HelpComponent.Lock();
                    _lockHelp = true;
                    _correctBall = true;

                    int minValue = GetMinValue();
                    A19.Ball _ball = null;
                    while (_ballsSelected.Count > 0)
                    {
                        _ball = _ballsSelected[_ballsSelected.Count - 1];
                        _ball.transform.SetAsLastSibling();
                        _ball.BallToCenter_suma("" + minValue + "x" + taula + "=" + (minValue * taula));
                        _occupedPositions[_ball.PositionOccuped]._isOccuped = false;
                        _ballsSelected.Remove(_ball);
                        _ballsInMap.Remove(_ball.Id);
                    }
                }
            }

            if (!_correctBall)
            {
                Debug.Log("Parella incorrecta");
                foreach (A19.Ball _ball in _ballsSelected)
                {
                    _ball.Deselect();
                }
            }
        }

        if (_correctBall)
        {
            StartCoroutine(UpdateBarAnimation());
        }
        else
        {
            _stopBalls = false;
            _lockBalls = false;
        }

        ClearHelpMessage();
        _ballsSelected.Clear();
    }

    /// <summary>
    /// Smallest selected value, used as the first factor in the multiplication label.
    /// </summary>
    int GetMinValue()
    {
        int _min = 10000;
        foreach (A19.Ball _ball in _ballsSelected)
            if (_ball.Value < _min)
                _min = _ball.Value;

        return _min;
    }

    void LockResultBalls()
    {
        foreach (A19.Ball _ball in _ballsSelected)
        {
            _ball.IsLocked = true;
        }
    }

    /// <summary>
    /// Decides before adding whether this pair ends the statement. With 6 sums, the fifth pair
    /// gives 0.667+0.167=0.833 and the sixth gives 0.833+0.167=1.0, which passes 0.95. The
    /// threshold lets the last step count even if float rounding leaves the total slightly under 1.
    /// Help unlocks 1 second after the fill, or 2 seconds after the final fill.
    /// </summary>
    IEnumerator UpdateBarAnimation()
    {
        bool _finalBall = false;
        float _waitTime = 1.0f;
        if(_summCounter.fillAmount + 1.0f / _numOfSumms >= 0.95)
        {
            _lockBalls = true;
            _finalBall = true;
            _waitTime = 2.0f;

            _result = true;
        }

        yield return new WaitForSeconds(2.5f);

        _summCounter.fillAmount += 1.0f / _numOfSumms;
        
        if(_finalBall)
        {
            ManageResult();
        }
        else
        {
            _stopBalls = false;
        }

        yield return new WaitForSeconds(_waitTime);
        HelpComponent.Unlock();
        _lockHelp = false;
    }

    /// <summary>
    /// Ignored while a submit is pending or the base state is completed.
    /// </summary>
    public void ManageResult()
    {
        if (!_isReady || CurrentState == State.completed)
            return;

        StartCoroutine(ManageResultCoroutine());
    }

    /// <summary>
    /// Writes _result to LastResult before OnSubmitButtonClick, so the submit sees the outcome of
    /// this statement.
    /// </summary>
    IEnumerator ManageResultCoroutine()
    {
        _isReady = false;

        yield return new WaitForSeconds(1.2f);

        LastResult = _result;

        OnSubmitButtonClick();

        _isReady = true;
    }

    /// <summary>
    /// Clears all balls, the selection, the slots, the bar and the help display. _stopBalls stays
    /// true until DelayedStartStatement places the new balls.
    /// </summary>
    protected override void OnPackIsReset()
    {
        base.OnPackIsReset();

        foreach(A19.Ball _ball in _ballsSelected)
        {
            _ball.Deselect();
        }
        _ballsSelected.Clear();

        foreach(KeyValuePair<int, A19.Ball> _keyValuePair in _ballsInMap)
        {
            _keyValuePair.Value.EndStatement();
            _occupedPositions[_keyValuePair.Value.PositionOccuped]._isOccuped = false;
        }
        _ballsInMap.Clear();

        ClearHelpMessage();

        _halfUp = false;
        _result = false;
        _stopBalls = true;
        _lockBalls = false;
        _helpUsed = false;

        _currentBallId = 0;

        _numOfSelectableBalls = 2;
        _summCounter.fillAmount = 0.0f;

        _ball2IdTutorial = -1;

        _helpMessage.gameObject.SetActive(false);
        _helpEggs.SetActive(false);
    }

    /// <summary>
    /// Resets only from the second statement on. The first statement starts with no delay and later
    /// ones after 2.5 seconds. The pace then adapts to the count of timed spawns: with fewer than
    /// 18 the interval shrinks and the sums grow, so 15 spawns at 3.0s/6 sums give 2.0s/8 sums.
    /// With more than 25 the change goes the other way. The counter then restarts.
    /// </summary>
    protected override void LoadStatement()
    {
        if (CurrentStatement > 0)
            OnPackIsReset();

        IsInflateSoundPlaying = false;
        IsPopSoundPlaying = false;
        _lockHelp = false;

        base.LoadStatement();

        if(_firstStatement)
        {
            StartCoroutine(DelayedStartStatement(0.0f));
            _firstStatement = false;
        }
        else
            StartCoroutine(DelayedStartStatement(2.5f));

        if(_numBallsCreated < 18)
        {
            if(_timeEachBallFallsDown > 0.5f)
            {
                // Once the interval is 0.5, the > 0.5 check stops any further change.
                if(_timeEachBallFallsDown == 1.0f)
                    _timeEachBallFallsDown = 0.5f;
                else
                    _timeEachBallFallsDown -= 1.0f;
            }

            if(_numOfSumms < 14)
            {
                _numOfSumms += 2;
            }
        }
        else if(_numBallsCreated > 25)
        {
            if(_timeEachBallFallsDown < 5.0f)
            {
                if (_timeEachBallFallsDown == 0.5f)
                    _timeEachBallFallsDown = 1.0f;
                else
                    _timeEachBallFallsDown += 1.0f;
            }

            if (_numOfSumms > 6)
            {
                _numOfSumms -= 2;
            }
        }
        _numBallsCreated = 0;
    }

    /// <summary>
    /// Builds 9 values from the statement's tables. Each even index gets a nonzero number drawn
    /// from a random table, and the following odd index gets that number divided by the table, so a
    /// table of 3 with 12 drawn gives 12 and 4. Index 8 is overwritten with a value in [table+1,
    /// table*10) for the last table drawn, and the array is sorted.
    /// </summary>
    Statement GenerateRndStatement()
    {
        // This local has the same name as the field; the field is left unchanged.
        Statement _statement = new Statement
        {
            _numeros = new int[9],
            _sumValue = 33333
        };

        int _taula = 0;
        int _number = 0;
        for(int i = 0; i < _statement._numeros.Length; i++)
        {
            if(_number == 0)
            {
                _taula = _packData[CurrentPack]._mStatements[CurrentStatement]._taules[UnityEngine.Random.Range(0, _packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length)];

                while (_number == 0)
                {
                    _number = _mxTables.GetRndNumberFromTable(_taula);
                }

                _statement._numeros[i] = _number;
            }
            else
            {
                _statement._numeros[i] = _number / _taula;
                _number = 0;
            }
        }

        _statement._numeros[_statement._numeros.Length - 1] = UnityEngine.Random.Range(_taula + 1, _taula * 10);
        Array.Sort(_statement._numeros);

        return _statement;
    }

    /// <summary>
    /// Clearing _helpIsCalling first is needed because CreateOneBall refuses every ball while it is
    /// set. Spawning is enabled only after the initial balls are placed.
    /// </summary>
    IEnumerator DelayedStartStatement(float delay)
    {

        yield return new WaitForSeconds(delay);

        _helpIsCalling = false;

        _actualStatement = _packData[CurrentPack]._gameMode == GAMEMODE.Multiplication ? GenerateRndStatement() : _statement[CurrentStatement];

        _randomToUseNumbers = new List<int>();
        for (int i = 0; i < _actualStatement._numeros.Length; i++)
            _randomToUseNumbers.Add(_actualStatement._numeros[i]);
        CreateInitialBalls();
        _stopBalls = false;
    }

    /// <summary>
    /// Works once per statement until OnPackIsReset clears _helpUsed. It clears the board and
    /// restarts the statement after 2.5 seconds. An Add statement reuses the same numbers, while a
    /// Multiplication statement is generated again. Only Add mode shows the help message and egg
    /// panel.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        if (_lockHelp)
            return;

        if (!_helpUsed)
        {
            IsInflateSoundPlaying = false;
            IsPopSoundPlaying = false;

            base.HelpAction(calledByHelper);

            _helpIsCalling = true;
            _helpUsed = true;

            _stopBalls = true;

            foreach (A19.Ball _ball in _ballsSelected)
            {
                _ball.Deselect();
            }
            _ballsSelected.Clear();

            foreach (KeyValuePair<int, A19.Ball> _keyValuePair in _ballsInMap)
            {
                _keyValuePair.Value.EndStatement();
                _occupedPositions[_keyValuePair.Value.PositionOccuped]._isOccuped = false;
            }
            _ballsInMap.Clear();

            _halfUp = false;
            _result = false;
            _currentBallId = 0;

            _numOfSelectableBalls = 2;

            StartCoroutine(DelayedStartStatement(2.5f));

            if(_packData[CurrentPack]._gameMode == GAMEMODE.Add)
            {
                _helpMessage.gameObject.SetActive(true);
                _helpMessage.SetImmediate("S1784", null);
                _helpEggs.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only Add mode uses the egg panel: this hides the first 10 children of each of the first 10
    /// groups, then the groups, and resets the message if it is shown.
    /// </summary>
    void ClearHelpMessage()
    {
        if(_packData[CurrentPack]._gameMode == GAMEMODE.Add)
        {
            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < 10; j++)
                    _helpEggs.transform.GetChild(i).transform.GetChild(j).gameObject.SetActive(false);
                _helpEggs.transform.GetChild(i).gameObject.SetActive(false);
            }
            if (_helpMessage.gameObject.activeSelf)
            {
                _helpMessage.SetImmediate("S1784", null);
            }
        }
    }

    /// <summary>
    /// Draws eggs for the first selected ball in Add mode. For doubles, if ball*2 is in the
    /// statement the ball is the smaller value and its own value is drawn; otherwise half of it is
    /// drawn. For example, ball 24 with no 48 opens groups 0..2, fills group 0 through child 9 and
    /// then shows 2 single eggs in group 1.
    /// </summary>
    void SetHelpMessage(A19.Ball ball)
    {
        _helpEggs.gameObject.SetActive(true);

        if (_actualStatement._sumValue == -2 || _actualStatement._sumValue == -3)
        {
            // The largest statement value in a doubles or triples statement gets only a message
            // with no eggs, except in pack index 2.
            if (ball.Value == _actualStatement._numeros[_actualStatement._numeros.Length - 1] && CurrentPack != 2)
            {
                _helpMessage.SetImmediate("C185", new string[] { TextTranslator.ValueToId(ball.Value) });
                return;
            }
        }

        if (_actualStatement._sumValue == -2)
        {
            bool _firstTime = true;
            int _bigBallValue = ball.Value;
            for (int i = 0; i < _actualStatement._numeros.Length; i++)
            {
                if(_actualStatement._numeros[i] == ball.Value * 2)
                {
                    _firstTime = false;
                    _bigBallValue = ball.Value * 2;
                    break;
                }
            }

            _helpEggs.transform.GetChild(0).gameObject.SetActive(true);
            for (int i = 0; i < (_bigBallValue / 10) + 1; i++)
            {
                _helpEggs.transform.GetChild(i).gameObject.SetActive(true);
                _helpEggs.transform.GetChild(i).GetChild(11).GetComponent<TextMeshProUGUI>().text = "10";
                if(_actualStatement._sumValue > 100)
                    _helpEggs.transform.GetChild(i).GetChild(11).GetComponent<TextMeshProUGUI>().text = "100";
            }
            if (_firstTime)
            {
                int eggCount = (ball.Value / 2) / 10;
                for (int i = 0; i < eggCount; i++)
                {
                    _helpEggs.transform.GetChild(i).transform.GetChild(9).gameObject.SetActive(true);
                }
                StartCoroutine(ShowSingleEggs(ball.Value / 2));
                _helpMessage.SetImmediate("C184", new string[] { TextTranslator.ValueToId(ball.Value), TextTranslator.ValueToId(ball.Value / 2) });
            }
            else
            {
                int eggCount = ball.Value / 10;
                for (int i = 0; i < eggCount; i++)
                {
                    _helpEggs.transform.GetChild(i).transform.GetChild(9).gameObject.SetActive(true);
                }
                StartCoroutine(ShowSingleEggs(ball.Value));
                _helpMessage.SetImmediate("C182", new string[] { TextTranslator.ValueToId(ball.Value), TextTranslator.ValueToId(ball.Value * 2) });
            }
        }
        else if (_actualStatement._sumValue == -3)
        {
            bool _firstTime = true;
            int _bigBallValue = ball.Value;
            for (int i = 0; i < _actualStatement._numeros.Length; i++)
            {
                if (_actualStatement._numeros[i] == ball.Value * 3)
                {
                    _firstTime = false;
                    _bigBallValue = ball.Value * 3;
                    break;
                }
            }


            _helpEggs.transform.GetChild(0).gameObject.SetActive(true);
            for (int i = 0; i < (_bigBallValue / 10) + 1; i++)
            {
                _helpEggs.transform.GetChild(i).gameObject.SetActive(true);
                _helpEggs.transform.GetChild(i).GetChild(11).GetComponent<TextMeshProUGUI>().text = "10";
                if (_actualStatement._sumValue > 100)
                    _helpEggs.transform.GetChild(i).GetChild(11).GetComponent<TextMeshProUGUI>().text = "100";
            }
            if (_firstTime)
            {
                int eggCount = (ball.Value / 3) / 10;
                for (int i = 0; i < eggCount; i++)
                {
                    _helpEggs.transform.GetChild(i).transform.GetChild(9).gameObject.SetActive(true);
                }
                StartCoroutine(ShowSingleEggs(ball.Value / 3));
                _helpMessage.SetImmediate("C183", new string[] { TextTranslator.ValueToId(ball.Value), TextTranslator.ValueToId(ball.Value / 3) });
            }
            else
            {
                int eggCount = ball.Value / 10;
                for (int i = 0; i < eggCount; i++)
                {
                    _helpEggs.transform.GetChild(i).transform.GetChild(9).gameObject.SetActive(true);
                }
                StartCoroutine(ShowSingleEggs(ball.Value));
                _helpMessage.SetImmediate("C181", new string[] { TextTranslator.ValueToId(ball.Value), TextTranslator.ValueToId(ball.Value * 3) });
            }
        }
        else
        {
            // In sum mode, a statement with more than 8 numbers gives its largest value only a
            // message. Otherwise the target sets the open groups: target 20 and ball 13 open
            // groups 0 and 1, fill group 0 and show 3 single eggs in group 1.
            bool _checkMoreThan8 = _actualStatement._numeros.Length > 8;
            bool _checkBiggestNumber = _actualStatement._numeros[_actualStatement._numeros.Length - 1] == ball.Value;

            if(_checkMoreThan8 && _checkBiggestNumber)
            {
                _helpMessage.SetImmediate("C185", new string[] { TextTranslator.ValueToId(ball.Value) });
                return;
            }

            if (_actualStatement._sumValue <= 100)
            {
                for (int i = 0; i < _actualStatement._sumValue / 10; i++)
                {
                    _helpEggs.transform.GetChild(i).gameObject.SetActive(true);
                    _helpEggs.transform.GetChild(i).GetChild(9).GetChild(0).GetComponent<TextMeshProUGUI>().text = "10";
                    _helpEggs.transform.GetChild(i).GetChild(11).GetComponent<TextMeshProUGUI>().text = "10";
                }
            }
            else
            {
                for (int i = 0; i < _actualStatement._sumValue / 100; i++)
                {
                    _helpEggs.transform.GetChild(i).gameObject.SetActive(true);
                    _helpEggs.transform.GetChild(i).GetChild(9).GetChild(0).GetComponent<TextMeshProUGUI>().text = "100";
                    _helpEggs.transform.GetChild(i).GetChild(11).GetComponent<TextMeshProUGUI>().text = "100";
                }
            }

            int eggCount = 0;
            if (_actualStatement._sumValue <= 100)
            {
                eggCount = ball.Value / 10;
            }
            else
            {
                eggCount = ball.Value / 100;
            }

            for (int i = 0; i < eggCount; i++)
            {
                _helpEggs.transform.GetChild(i).transform.GetChild(9).gameObject.SetActive(true);
            }
            StartCoroutine(ShowSingleEggs(ball.Value));
            _helpMessage.SetImmediate("C180", new string[] { TextTranslator.ValueToId(_actualStatement._sumValue) });
            _helpMessage.TextTranslator.AttachedText.fontSize = 38;
        }
    }

    /// <summary>
    /// Looks through the tables in order and then the statement numbers for a partner of the first
    /// selected value, treating it as the factor when first*table is present with first at most 10,
    /// or as the product otherwise. Table 4 with first 3 and a 12 present sets N "4", M "3", P
    /// "12". If no partner is found, the box is hidden.
    /// </summary>
    void SetMultiplicationBox()
    {
        int firstNum = _ballsSelected[0].Value;
        bool found = false;

        for (int j = 0; j < _packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length; j++)
        {
            int taula = _packData[CurrentPack]._mStatements[CurrentStatement]._taules[j];

            for (int i = 0; i < _actualStatement._numeros.Length; i++)
            {
                int bola = _actualStatement._numeros[i];

                if (firstNum * taula == bola && firstNum <= 10)
                {
                    _helpMultiplication.N = taula.ToString();
                    _helpMultiplication.M = firstNum.ToString();
                    _helpMultiplication.P = (taula * firstNum).ToString();
                    found = true;
                }
                else if (bola * taula == firstNum && bola <= 10)
                {
                    _helpMultiplication.N = taula.ToString();
                    _helpMultiplication.M = (firstNum / taula).ToString();
                    _helpMultiplication.P = firstNum.ToString();
                    found = true;
                }
                else
                    found = false;

                if (found)
                    break;
            }

            if (found)
                break;
        }

        if (found)
            _helpMultiplication.ShowHelp();
        else
            _helpMultiplication.HideHelp();
    }

    /// <summary>
    /// Shows value%10 eggs one every 0.2 seconds in group value/10, so 13 gives 3 eggs in group 1.
    /// If the selection is no longer exactly one ball, each remaining step clears the help instead.
    /// </summary>
    IEnumerator ShowSingleEggs(int value)
    {
        for (int j = 0; j < value % 10; j++)
        {
            if (_ballsSelected.Count == 1)
            {
                _helpEggs.transform.GetChild(value / 10).transform.GetChild(j).gameObject.SetActive(true);
                SoundManager.Instance.PlaySoundEffect(_helpEggs.GetComponent<AudioSource>().clip, 1.0f, true);
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                ClearHelpMessage();
                yield return null;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps the bar empty until the first Sumar call.
        if(_completedBalls == 0 && _summCounter.fillAmount != 0.0f)
        {
            _summCounter.fillAmount = 0.0f;
        }
    }

    /// <summary>
    /// True when either value times one of the current statement's tables gives the other; taula is
    /// the first matching table, or -1 if none matches. With (3,12) and tables {2,4}, table 2 fails
    /// and table 4 matches. The local _result hides the field of the same name.
    /// </summary>
    private bool IsMultiplicationCorrect(int value1, int value2, out int taula)
    {
        bool _result = false;
        taula = -1;

        for (int i = 0; i < _packData[CurrentPack]._mStatements[CurrentStatement]._taules.Length && _result == false; i++)
        {
            _result = value1 * _packData[CurrentPack]._mStatements[CurrentStatement]._taules[i] == value2 ||
                      value2 * _packData[CurrentPack]._mStatements[CurrentStatement]._taules[i] == value1;

            if (_result)
                taula = _packData[CurrentPack]._mStatements[CurrentStatement]._taules[i];
        }
        return _result;
    }
}
