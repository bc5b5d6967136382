/*
 * Runs a number-recognition quiz: each statement draws a target number, shows it as one picture
 * category (coins, eggs, balls, fingers, cubes, sticks, dice, or a dice face) and asks the player
 * to pick it from a set of numeric buttons. Start builds a table from category to generator method
 * and calls LoadStatement, which starts the DelayedNextStatement coroutine. That coroutine clears
 * the previous drawing, picks a number and a category, lets the generator draw (some generators
 * replace the number), then fills the buttons with distinct values and records which one is
 * correct. Clicks go through OnBoxSelected and SubmitResult, and help goes through HelpAction and
 * DelayedTimeError. The _isClick, _isStart and _showingNumbers flags are shared between these
 * coroutines and handlers.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.AppletControllers.A3.Components;
using Contents.Motors.Commons;
using Contents.Motors.Shared;
using MyBox;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using static Utils.UtilFunctions;

namespace Contents.AppletControllers.A3
{
    public class A3Controller : Core.Contents.Applet
    {
        #region constants

        /// <summary>
        /// Packs listed here get the interface configured with active set to false in Start, and
        /// every other pack gets it set to true.
        /// </summary>
        private readonly List<int> PRE_SCHOOL_PACKS = new List<int>
            {9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21};

        private const int PREFERED_NUMBER_OF_HANDS = 2;
        private const int MAX_DICE_NUMBER = 6;
        private const float DICE_SIZE = 500f;
        /// <summary>
        /// Upper bound applied to the target before it is used as a ball index in GenerateBalls.
        /// </summary>
        private const int MAX_BALLS = 20;

        #endregion

        #region attributes

        [SerializeField] private InterfaceReferences _interfaceReferences;
        
        [Header("Activity Attributes")]
        [SerializeField]
        private PackInfos[] _packInfos;

        [SerializeField] private A3Button[] _buttons;

        [Header("Euros")]
        [SerializeField]
        private CashConverter _cashConverter;

        [Header("Eggs")]
        [SerializeField]
        private NumberAsEggs _numberAsEggsReference;

        [Header("Fingers")]
        [SerializeField]
        private NumberAsHands _numberAsHandsReference;

        [Header("Cubes")]
        [SerializeField]
        private List<SpriteParameters> _cubesSpriteAndValues;

        [SerializeField] private Color _colorCubets;

        [Header("Sticks")]
        [SerializeField]
        private List<SpriteParameters> _sticksSpriteAndValues;

        [Header("Dices")]
        [SerializeField]
        private DiceController[] _diceControllers;

        [SerializeField]
        private GameObject _gridLayoutDaus;

        [SerializeField]
        private NumberAsDices _numberAsDicesReference;

        [Header("Balls")]
        [SerializeField]
        private TrainBallsController _trainBallsController;

        [SerializeField]
        private GameObject _gridLayoutCollarets;

        [Header("GridLayout parameters")]
        [SerializeField]
        private AdaptableGridLayout _adaptableGridLayout;

        [SerializeField]
        private GridLayoutGroup _parentGridLayout;

        [SerializeField]
        private GridLayoutGroup _defaultGridLayout;

        [SerializeField]
        private GameObject _defaultGridLayoutObject;

        [SerializeField]
        private GameObject _imagePrefab;

        [Header("Colors")]
        [SerializeField]
        private Color _normalColor;

        [SerializeField] private Color _correctColor;

        [SerializeField] private Color _incorrectColor;

        [Header("Answer Attributes")]
        [SerializeField]
        private A3Button _answerPanel;

        [SerializeField]
        private Animator _answerAnimator;

        [SerializeField] private Animator _appletAnimator;

        private enum Categories
        {
            Euros,
            Eggs,
            Balls,
            Fingers,
            Cubes,
            Sticks,
            Dices,
            DiceFace
        }

        /// <summary>
        /// Per-pack settings indexed by CurrentPack: the categories to draw from, the inclusive
        /// number range, the delay before the answer animation, and how many buttons are shown.
        /// </summary>
        [System.Serializable]
        private struct PackInfos
        {
            [SerializeField]
            private Categories[] _categories;

            [SerializeField]
            private int _min;

            [SerializeField]
            private int _max;

            [SerializeField]
            private int _tempsRepeticio;

            [SerializeField]
            private int _buttonsNumber;

            public int Min { get => _min; }
            public int Max { get => _max; }
            public int TempsRepeticio { get => _tempsRepeticio; }
            public Categories[] Categories { get => _categories; }
            public int ButtonsNumber { get => _buttonsNumber; }
        }

        private Categories _currentCategory;

        /// <summary>
        /// Holds the 1-based index of the correct button for each statement, indexed by
        /// CurrentStatement, so 0 means no answer has been recorded yet.
        /// </summary>
        private int[] _correctAnswers;

        /// <summary>
        /// Holds the 1-based button the player clicked, or -1 when nothing is selected; code that
        /// uses it as an array index subtracts 1.
        /// </summary>
        private int _choiceSelected = -1;

        private bool _isClick;

        /// <summary>
        /// Set to false only after a wrong answer goes through DelayedTimeErrorUltimCop, so that
        /// the next DelayedNextStatement first reveals the previous correct answer and then sets it
        /// back to true.
        /// </summary>
        private bool _isStart = true;

        /// <summary>
        /// Becomes true once DelayedShowImage has triggered the answer animation;
        /// DelayedNextStatement reads it to decide whether to play the help animation first when
        /// paused.
        /// </summary>
        private bool _showingNumbers;

        /// <summary>
        /// _result is the number the player must find. The two previous values stop the same
        /// number, or the same category index, from being drawn twice in a row.
        /// </summary>
        private int _result;
        private int _previousResult;
        private int _previousCategory;

        private NumberAsHands _numberAsHands;
        private NumberAsDices _numberAsDices;
        private NumberAsEggs _numberAsEggs;

        private Dictionary<Categories, UnityEngine.Events.UnityAction>
            _categoryAction;

        /// <summary>
        /// Pairs of (unit value, count) filled greedily by the generators, one pair per grid row.
        /// They are cleared in ResetStatement because the generators only append to them.
        /// </summary>
        private List<(int, int)> _eurosDistributions =
            new List<(int, int)>();

        private List<(int, int)> _cubesDistributions =
            new List<(int, int)>();

        private List<(int, int)> _sticksDistributions =
            new List<(int, int)>();

        /// <summary>
        /// Handles to running coroutines, kept so that LoadStatement can stop them when it is
        /// called while paused.
        /// </summary>
        private IEnumerator _delayedNextStatement;
        private IEnumerator _delayedShowImage;
        private IEnumerator _delayedTimeError;
        private IEnumerator _delayedTimeErrorUltimCop;

        #endregion

        #region other values

        private readonly int MAX_BUTTONS = 6;
        private readonly int MAX_ITEMS_PER_ROW = 5;
        private readonly int SPACING = 30;

        /// <summary>
        /// Total area that GenerateCubes divides into equal-height rows, one row for each cube size
        /// in use.
        /// </summary>
        private readonly Vector2 PARENT_GRID_DIMENSIONS = new Vector2(1000, 750);

        private readonly CashCategory CASH_CATEGORY = new CashCategory();
        private readonly DiceCategory DICE_CATEGORY = new DiceCategory();
        private readonly EggCategory EGG_CATEGORY = new EggCategory();

        #endregion

        #region private functions

        ////////////////////////////
        /// Unity functions
        ////////////////////////////

        #region Unity functions

        private void Start()
        {
            OnInit();

            Cursor.visible = true;

            _isClick = false;

            _isStart = true;

            // The array is sized one past MaxPackStatement so that CurrentStatement can be used as
            // an index directly.
            _correctAnswers = new int[MaxPackStatement + 1];

            // Maps each category to the method that draws it, and DelayedNextStatement invokes the
            // entry for the chosen category. A category missing from this table would throw when
            // it is looked up.
            _categoryAction =
                new Dictionary<Categories, UnityEngine.Events.UnityAction>()
                {
                    [Categories.Balls] = GenerateBalls,
                    [Categories.Cubes] = GenerateCubes,
                    [Categories.Dices] = GenerateDices,
                    [Categories.DiceFace] = GenerateDiceFace,
                    [Categories.Fingers] = GenerateFingers,
                    [Categories.Euros] = GenerateEuros,
                    [Categories.Eggs] = GenerateEggs,
                    [Categories.Sticks] = GenerateSticks,
                };

            // This must run after _categoryAction and _correctAnswers are set, because the
            // coroutine it starts uses both.
            LoadStatement();

            ConfigureInterface(!this.PRE_SCHOOL_PACKS.Contains(CurrentPack));
        }

        #endregion

        ////////////////////////////
        /// Category functions
        ////////////////////////////

        #region Category functions

        private void GenerateSticks()
        {
            int number;
            int remainderNumber = _result;

            // Sorting and then reversing puts the largest unit first, so the loop below breaks the
            // number down greedily. For example, with units 10, 5 and 1, a target of 27 becomes
            // (10,2), (5,1) and (1,2).
            _sticksSpriteAndValues.Sort();
            _sticksSpriteAndValues.Reverse();

            foreach (SpriteParameters spriteParameters in
                     _sticksSpriteAndValues)
            {
                // Units larger than the remaining amount give a quotient of 0 and are skipped, so
                // only units actually used get a pair and a grid.
                if (remainderNumber / (int) spriteParameters.Value > 0)
                {
                    number = remainderNumber / (int) spriteParameters.Value;

                    _sticksDistributions.Add(
                        ((int) spriteParameters.Value, number));

                    remainderNumber -= number * (int) spriteParameters.Value;
                }
            }

            // Creates one vertical grid per pair, so grid i holds the sprites for
            // _sticksDistributions[i].
            _adaptableGridLayout.GenerateGridLayouts(_sticksDistributions.Count,
                AdaptableGridLayout.GridDistribution.VERTICAL);

            for (int i = 0; i < _adaptableGridLayout.ContainedGridLayouts.Count;
                i++)
            {
                for (int j = 0; j < _sticksDistributions[i].Item2; j++)
                {
                    InstantiateSprite(
                        GetSpriteFromValue(_sticksSpriteAndValues,
                            _sticksDistributions[i].Item1),
                        _adaptableGridLayout.ContainedGridLayouts[i].transform,
                        Color.white);
                }
            }

            _adaptableGridLayout.SetGridLayoutSettings(SPACING);

            // Caps the cell height of every grid at the height of the first grid, so that all rows
            // of sticks are drawn at the same height.
            LimitMaxCellHeight(
                _adaptableGridLayout.ContainedGridLayouts[0].cellSize.y,
                _adaptableGridLayout.ContainedGridLayouts);
        }

        private void GenerateCubes()
        {
            int number;
            int remainderNumber = _result;

            List<GridLayoutGroup> gridsLayoutList =
                new List<GridLayoutGroup>();

            GridLayoutGroup gridLayoutGroup;

            _cubesSpriteAndValues.Sort();
            _cubesSpriteAndValues.Reverse();

            // The template is activated only while copies are made and is deactivated again
            // afterwards, so the template itself is hidden once drawing is done.
            ActivateDefaultGridLayout();

            foreach (SpriteParameters spriteParameters in
                     _cubesSpriteAndValues)
            {
                if (remainderNumber / (int) spriteParameters.Value > 0)
                {
                    number = remainderNumber / (int) spriteParameters.Value;

                    _cubesDistributions.Add(
                        ((int) spriteParameters.Value, number));

                    remainderNumber -= number * (int) spriteParameters.Value;

                    // Each unit in use gets its own copy of the template under the parent grid,
                    // with a cell size taken from that unit's sprite and vertical spacing only.
                    gridLayoutGroup = Instantiate(_defaultGridLayout,
                        _parentGridLayout.transform);

                    gridLayoutGroup.cellSize = spriteParameters.Size;
                    gridLayoutGroup.spacing = Vector2.up * SPACING;

                    gridsLayoutList.Add(gridLayoutGroup);
                }
            }

            DeactivateDefaultGridLayout();

            // The parent height is split evenly among the grids, so three cube sizes give rows of
            // 750 / 3 = 250 each across the full width of 1000.
            _parentGridLayout.cellSize =
                new Vector2(PARENT_GRID_DIMENSIONS.x,
                    PARENT_GRID_DIMENSIONS.y / gridsLayoutList.Count);

            //To ensure that the horitzontal space is ussed propperly
            _parentGridLayout.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            _parentGridLayout.constraintCount = gridsLayoutList.Count;

            for (int i = 0; i < gridsLayoutList.Count; i++)
            {
                // The copies in gridsLayoutList were added in the same order as the
                // _cubesDistributions pairs, so index i matches in both lists.
                for (int j = 0; j < _cubesDistributions[i].Item2; j++)
                {
                    InstantiateSprite(
                        GetSpriteFromValue(_cubesSpriteAndValues,
                            _cubesDistributions[i].Item1),
                        gridsLayoutList[i].transform, _colorCubets);
                }
            }

            //First grid has a row constrained by the _maxItemsPerRow
            //This is because the size is too small and it is recomended for visual looking mostly

            if (_result < _cubesSpriteAndValues[0].Value)
            {
                // When the target is below the largest unit, the first grid holds the biggest unit
                // present and is wrapped at 5 per row. For example, with units 100, 10 and 1, a
                // target of 42 puts four 10s in the first grid as one row. A target of 142 instead
                // reaches the branch below and wraps the grid of 10s, which is the second grid.
                gridsLayoutList[0].constraint =
                    GridLayoutGroup.Constraint.FixedColumnCount;
                gridsLayoutList[0].constraintCount = MAX_ITEMS_PER_ROW;
                return;
            }

            // Second group neets the constrain to be on the row
            if (gridsLayoutList.Count > 1)
            {
                gridsLayoutList[1].constraint =
                    GridLayoutGroup.Constraint.FixedColumnCount;
                gridsLayoutList[1].constraintCount = MAX_ITEMS_PER_ROW;
            }
        }

        private void GenerateEggs()
        {
            _numberAsEggs = Instantiate(_numberAsEggsReference,
                _adaptableGridLayout.transform);

            // The egg prefab is placed under the adaptable grid and builds its own picture of the
            // target number.
            _numberAsEggs.SetRepresentation(_result);
        }

        private void GenerateFingers()
        {
            _numberAsHands = Instantiate(_numberAsHandsReference,
                _adaptableGridLayout.transform);

            // Asks for a random finger layout that uses 2 hands where it can.
            _numberAsHands.SetRandomRepresentation(_result,
                PREFERED_NUMBER_OF_HANDS);
        }

        private void GenerateDiceFace()
        {
            // Switching off the parent layout stops it from resizing or moving the dice child.
            // ClearLastStatement turns the layout back on for the next statement.
            _parentGridLayout.enabled = false;

            _numberAsDices = Instantiate(_numberAsDicesReference,
                _adaptableGridLayout.transform);

            // Targets up to 6 fit on one die face and are drawn at a fixed 500 by 500 size, while
            // larger targets use the prefab's own sizing.
            if (_result <= MAX_DICE_NUMBER)
                _numberAsDices.SetRepresentation(_result,
                    Vector2.one * DICE_SIZE);
            else
                _numberAsDices.SetRepresentation(_result);
        }

        private void GenerateDices()
        {
            // The integer Random.Range excludes its upper bound, so adding 1 makes both
            // MAX_DICE_FACE and MAX_DICES possible results.
            int diceFace =
                Random.Range(DICE_CATEGORY.MIN_DICE_FACE,
                    DICE_CATEGORY.MAX_DICE_FACE + 1);

            int diceNumber =
                Random.Range(DICE_CATEGORY.MIN_DICES,
                    DICE_CATEGORY.MAX_DICES + 1);

            SetDicesDistribution(diceNumber, diceFace);

            // This replaces the target drawn by DelayedNextStatement, so the buttons are built
            // around this product. For example, 4 dice showing 3 give 12.
            _result = diceFace * diceNumber;

            _gridLayoutDaus.SetActive(true);
        }

        private void GenerateBalls()
        {
            // The value is used as a ball index in PlaceGripper, so it is clamped to 20.
            _result = (_result > MAX_BALLS) ? MAX_BALLS : _result;

            _gridLayoutCollarets.SetActive(true);

            // Moves the gripper to the ball at index _result and hides that ball, and UpdateColors
            // then skips that same index when it recolours.
            _trainBallsController.PlaceGripper(_result);

            _trainBallsController.UpdateColors(_result);
        }

        private void GenerateEuros()
        {
            // Coins build their own target: _result starts at 0 and becomes the running sum of the
            // coins placed.
            _result = 0;

            int randIndex, numberOfEurosBank;
            List<float> eurosAvailable;
            // Packs whose maximum is at or below LOWEST_CASH_LIMIT use one group of coins, and
            // other packs use two.
            int numberOfBanks = _packInfos[CurrentPack].Max <=
                                CASH_CATEGORY.LOWEST_CASH_LIMIT
                                    ? 1
                                    : 2;
            int maxX;

            for (int i = 0; i < numberOfBanks; i++)
            {
                // The cash range is chosen from the budget still left, so the second group is
                // limited to what the first group left unused.
                Vector2 euroRange =
                    GetCorrectCashRange(_packInfos[CurrentPack].Max - _result);

                eurosAvailable =
                    _cashConverter.GetAllValuesInRange(euroRange.x,
                        euroRange.y);

                // The value drawn here is a coin or note value, not an index, and it is cast to
                // int for the arithmetic below.
                randIndex = (int) eurosAvailable[
                    Random.Range(0, eurosAvailable.Count)];

                // maxX is the most coins of this value that still fit in the remaining budget,
                // capped at CASH_MAX_MULTIPLIER. For example, a remaining budget of 50 with a
                // value of 10 gives at most 5.
                maxX = Mathf.Min(CASH_CATEGORY.CASH_MAX_MULTIPLIER,
                    ((_packInfos[CurrentPack].Max - _result) / randIndex));

                if (_result < _packInfos[CurrentPack].Max && maxX > 0)
                {
                    // The count starts at the range's upper bound divided by the value, rounded
                    // up, so the group is worth at least that bound. The upper limit maxX is
                    // exclusive in the integer Random.Range.
                    numberOfEurosBank =
                        Random.Range(Mathf.CeilToInt(euroRange.y / randIndex),
                            maxX);

                    _eurosDistributions.Add((randIndex, numberOfEurosBank));
                    _result = _result + (randIndex * numberOfEurosBank);
                }
            }

            // Creates one grid per coin group that was actually added, which can be fewer groups
            // than numberOfBanks.
            _adaptableGridLayout.GenerateGridLayouts(
                _eurosDistributions.Count,
                AdaptableGridLayout.GridDistribution.VERTICAL);

            for (int i = 0; i < _adaptableGridLayout.ContainedGridLayouts.Count;
                i++)
            {
                for (int j = 0; j < _eurosDistributions[i].Item2; j++)
                {
                    InstantiateSprite(_cashConverter.GetSprite(
                            _eurosDistributions[i].Item1),
                        _adaptableGridLayout.ContainedGridLayouts[i].transform,
                        Color.white);
                }
            }

            _adaptableGridLayout.SetGridLayoutSettings(SPACING);

            LimitMaxCellHeight(
                _adaptableGridLayout.ContainedGridLayouts[0].cellSize.y,
                _adaptableGridLayout.ContainedGridLayouts);
        }

        #endregion

        ////////////////////////////
        /// Grid Layout functions
        ////////////////////////////

        #region Grid Layout functions

        private void InstantiateSprite(Sprite sprite, Transform parent,
            Color color)
        {
            Image imageReference =
                Extensions.InstantiateAndGet<Image>(_imagePrefab, parent);

            // The prefab may be inactive, so each copy is switched on before its image is set and
            // its Animator is triggered.
            imageReference.gameObject.SetActive(true);

            imageReference.sprite = sprite;
            imageReference.color = color;
            imageReference.GetComponent<Animator>().SetTrigger("Appear");
        }

        private void LimitMaxCellHeight(float maxHeight,
            List<GridLayoutGroup> gridsLayoutList)
        {
            foreach (GridLayoutGroup gridLayoutGroup in gridsLayoutList)
            {
                // Only cells at least as tall as maxHeight are changed, so shorter cells keep
                // their height and nothing grows.
                if (maxHeight <= gridLayoutGroup.cellSize.y)
                    gridLayoutGroup.cellSize = new Vector2(
                        gridLayoutGroup.cellSize
                            .x, maxHeight);
            }
        }

        /// <summary>
        /// Obtains the closest value's range to a value that
        /// the player should be able to win
        /// </summary>
        /// <param name="maxValue">
        /// The value from where we know it should be the closest
        /// value's range
        /// </param>
        /// <returns>
        /// x -> Minimum proportional value of the correct range
        /// y -> Maximum proportional value of the correct range
        /// </returns>
        private Vector2 GetCorrectCashRange(int maxValue)
        {
            // Picks the range with the largest upper bound that is still below maxValue. If no
            // range qualifies, the result stays (0,0).
            Vector2 answerVector = Vector2.zero;

            foreach (Vector2 cashRanges in CASH_CATEGORY.CASH_RANGE_VALUES)
            {
                if (cashRanges.y < maxValue && cashRanges.y >
                    answerVector.y)
                    answerVector = cashRanges;
            }

            return answerVector;
        }

        /// <summary>
        /// Get the sprite with a determined value
        /// </summary>
        /// <returns></returns>
        private Sprite GetSpriteFromValue(List<SpriteParameters>
            spriteParamtersList, int value)
        {
            // Returns the sprite of the first entry whose Value equals the requested unit value.
            return spriteParamtersList
                .Find(x => x.Value == value)
                .Sprite;
        }

        private void SetDicesDistribution(int number, int diceFace)
        {
            // Die 5 is reactivated first because an earlier distribution of 8 may have hidden it.
            _diceControllers[5].gameObject.SetActive(true);

            for (int i = 0; i < _diceControllers.Length; i++)
            {
                _diceControllers[i].ClearDiceFace();
                _diceControllers[i].ParentImage.enabled = false;
            }

            // DICE_DISTRIBUTIONS gives, for each dice count, the die slots to show. All slots were
            // cleared and hidden above, so only the listed slots appear.
            foreach (int j in DICE_CATEGORY.DICE_DISTRIBUTIONS[number])
            {
                _diceControllers[j].ParentImage.enabled = true;
                _diceControllers[j].SetDiceFace(diceFace);
            }

            // With 8 dice, die slot 5 is hidden completely rather than only having its image
            // turned off.
            if (number == 8) _diceControllers[5].gameObject.SetActive(false);
        }

        private void ActivateDefaultGridLayout()
        {
            _defaultGridLayoutObject.SetActive(true);
        }

        private void DeactivateDefaultGridLayout()
        {
            _defaultGridLayoutObject.SetActive(false);
        }

        #endregion

        ////////////////////////////
        /// Coroutines
        ////////////////////////////

        #region Coroutines

        private IEnumerator DelayedNextStatement()
        {
            // While paused after the answer animation has played, the help animation gets 2
            // seconds before the screen is rebuilt.
            if (IsPaused && _showingNumbers)
            {
                print("Paused Load");
                _appletAnimator.SetTrigger("Help");

                yield return new WaitForSeconds(2f);
            }

            // This branch runs only when DelayedTimeErrorUltimCop cleared _isStart. It locks help,
            // waits, and shows the previous statement's correct button text on the answer panel.
            if (!_isStart)
            {
                print("Final Help Load");
                HelpComponent.Lock();

                _appletAnimator.SetTrigger("Help");

                yield return new WaitForSeconds(3f);

                // Mod wraps the index, so statement 0 reads the last slot of the array. The stored
                // value is a 1-based button number, hence the -1.
                int index = _correctAnswers[Mod(CurrentStatement - 1,
                    _correctAnswers.Length)] - 1;

                _answerPanel.Text.text = _buttons[index].Text.text;

                _answerAnimator.SetTrigger("Appear");
                yield return new WaitForSeconds(3f);

                // The Appear trigger fires a second time after 3 seconds to end the answer-panel
                // animation before help is unlocked.
                _answerAnimator.SetTrigger("Appear");
                HelpComponent.Unlock();
            }

            // The previous drawing is removed before the new category draws into the same
            // containers.
            ClearLastStatement();

            // Draws again until the target differs from the previous one.
            do
                _result = Random.Range(_packInfos[CurrentPack].Min,
                    _packInfos[CurrentPack].Max + 1);
            while (_result == _previousResult);

            _previousResult = _result;

            int categoryIndex =
                Random.Range(0, _packInfos[CurrentPack].Categories.Length);

            // The category is forced to change only when the pack has more than one category,
            // because a single category can only repeat.
            if (_packInfos[CurrentPack].Categories.Length > 1)
            {
                while (categoryIndex == _previousCategory)
                    categoryIndex = Random.Range(0,
                        _packInfos[CurrentPack].Categories.Length);
            }

            _previousCategory = categoryIndex;

            _currentCategory = _packInfos[CurrentPack].Categories[categoryIndex];

            // Dice and balls use their own containers, which their generators activate, so the
            // parent grid stays hidden for them.
            if (_currentCategory != Categories.Dices &&
                _currentCategory != Categories.Balls)
            {
                _parentGridLayout.gameObject.SetActive(true);
            }

            // The generator can overwrite _result (dice, balls and coins do), so the button values
            // below are built after this call.
            _categoryAction[_currentCategory].Invoke();

            foreach (A3Button button in _buttons)
                button.gameObject.SetActive(false);

            for (int i = 0; i < _packInfos[CurrentPack].ButtonsNumber; i++)
                _buttons[i].gameObject.SetActive(true);

            // After the first statement, buttons are reset only after a 2-second pause, and
            // _isStart is turned back on once the reveal sequence is over.
            if (!IsFirstStatement)
            {
                if (_isStart && !IsPaused)
                {
                    _appletAnimator.SetTrigger("Answer");
                }

                yield return new WaitForSeconds(2);


                for (int i = 0; i < _packInfos[CurrentPack].ButtonsNumber; i++)
                {
                    _buttons[i].Correcte = false;
                    _buttons[i].gameObject.SetActive(true);
                    _buttons[i].ButtonImage.color = _normalColor;
                }

                _isStart = true;
            }

            // The correct value goes in first, and then distinct random values from the pack range
            // are added until there is one per button.
            List<int> valuesToShow = new List<int>();
            valuesToShow.Add(_result);

            while (valuesToShow.Count < _packInfos[CurrentPack].ButtonsNumber)
            {
                int valueToShow = Random.Range(_packInfos[CurrentPack].Min,
                    _packInfos[CurrentPack].Max + 1);

                while (valuesToShow.Contains(valueToShow))
                    valueToShow = Random.Range(_packInfos[CurrentPack].Min,
                        _packInfos[CurrentPack].Max + 1);

                valuesToShow.Add(valueToShow);
            }

            int[] shuffledValuesToShow =
                (int[]) ShuffleArray(valuesToShow.ToArray());

            for (int i = 0; i < _packInfos[CurrentPack].ButtonsNumber; i++)
            {
                if (shuffledValuesToShow[i] == _result)
                {
                    // Stores the 1-based position of the correct value, which SubmitResult
                    // compares against the clicked box.
                    _correctAnswers[CurrentStatement] = i + 1;
                    _buttons[i].Correcte = true;
                }

                _buttons[i].Text.text = shuffledValuesToShow[i].ToString();
            }

            // Starts the delayed answer animation and clears the per-statement lists and flags for
            // this round.
            ResetStatement();
        }

        private IEnumerator DelayedShowImage(float temps)
        {
            // Help stays locked and _showingNumbers stays false until the wait ends and the answer
            // animation has been triggered.
            _showingNumbers = false;

            HelpComponent.Lock();

            if (temps > 0)
                yield return new WaitForSeconds(temps);

            _appletAnimator.SetTrigger("Answer");
            _showingNumbers = true;

            HelpComponent.Unlock();
        }

        private IEnumerator DelayedTimeError()
        {
            _appletAnimator.SetTrigger("Help");

            yield return new WaitForSeconds(2);

            int randNumber;

            List<int> activeButtons = new List<int>();

            do
            {
                // Keeps hiding random wrong buttons until half the button count, rounded down, is
                // hidden. For example, 4 or 5 buttons leave 2 hidden.
                randNumber =
                    Random.Range(0,
                        _packInfos[CurrentPack].ButtonsNumber);

                if (!activeButtons.Contains(randNumber) &&
                    !_buttons[randNumber].Correcte)
                {
                    activeButtons.Add(randNumber);

                    _buttons[randNumber].gameObject.SetActive(false);
                }
            } while (activeButtons.Count <
                     _packInfos[CurrentPack].ButtonsNumber / 2);

            // Replays the answer animation after half the pack's repetition time.
            _delayedShowImage =
                DelayedShowImage(_packInfos[CurrentPack].TempsRepeticio / 2f);

            StartCoroutine(_delayedShowImage);

            // Clearing _isClick lets the player answer again after the help.
            _isClick = false;
        }

        private IEnumerator DelayedTimeErrorUltimCop()
        {
            yield return new WaitForSeconds(2);

            // Records a failure, submits it, and then clears _isStart so that the next statement
            // begins by revealing the correct answer.
            LastResult = false;

            OnSubmitButtonClick();

            _isStart = false;
        }

        #endregion

        ////////////////////////////
        /// General functions
        ////////////////////////////

        #region general functions

        private void ClearLastStatement()
        {
            _trainBallsController.ResetBallsAndGripper();

            foreach (Transform child in _parentGridLayout.transform)
            {
                // Every child except the first is destroyed. Destroy only takes effect at the end
                // of the frame, so GetChild(0) stays the same during this loop.
                if (_parentGridLayout.transform.GetChild(0) != child)
                    Destroy(child.gameObject);
            }

            // Turns the layout back on in case GenerateDiceFace switched it off.
            _parentGridLayout.enabled = true;
            _parentGridLayout.gameObject.SetActive(false);
            _gridLayoutCollarets.SetActive(false);
            _gridLayoutDaus.SetActive(false);
        }

        private void ResetStatement()
        {
            // Sets the statement text to a fixed translation key right away.
            StatementTextComponent.Translator.SetImmediate("S17");

            _choiceSelected = -1;

            _delayedShowImage =
                DelayedShowImage(_packInfos[CurrentPack].TempsRepeticio);

            StartCoroutine(_delayedShowImage);

            // The generators only append to these lists, so they must be emptied before the next
            // statement draws.
            _eurosDistributions.Clear();
            _cubesDistributions.Clear();
            _sticksDistributions.Clear();
            _adaptableGridLayout.ContainedGridLayouts.Clear();

            _isClick = false;
        }

        protected override void LoadStatement()
        {
            base.LoadStatement();

            // When paused, every coroutine that is still pending is stopped before the statement
            // is reloaded, so none of them act on the new statement.
            if (IsPaused)
            {
                if (_delayedNextStatement != null)
                    StopCoroutine(_delayedNextStatement);
                if (_delayedShowImage != null)
                    StopCoroutine(_delayedShowImage);
                if (_delayedTimeError != null)
                    StopCoroutine(_delayedTimeError);
                if (_delayedTimeErrorUltimCop != null)
                    StopCoroutine(_delayedTimeErrorUltimCop);
            }

            _delayedNextStatement = DelayedNextStatement();
            StartCoroutine(_delayedNextStatement);
        }

        private void SubmitResult()
        {
            // Nothing is submitted once the applet has completed.
            if (CurrentState == State.completed) return;

            // Both values are 1-based button numbers, so the comparison holds only when the
            // clicked box is the one recorded in DelayedNextStatement.
            bool result = (_choiceSelected == _correctAnswers[CurrentStatement]);

            if (result)
            {
                LastResult = result;

                _buttons[_choiceSelected - 1].ButtonImage.color =
                    _correctColor;

                OnSubmitButtonClick();
            }
            else
            {
                _buttons[_choiceSelected - 1].ButtonImage.color =
                    _incorrectColor;

                // When CurrentStep is 1, a wrong answer is submitted after a 2-second delay by
                // DelayedTimeErrorUltimCop, which also triggers the answer reveal. Otherwise the
                // failure is submitted at once.
                if (CurrentStep == 1)
                {
                    _delayedTimeErrorUltimCop = DelayedTimeErrorUltimCop();

                    StartCoroutine(_delayedTimeErrorUltimCop);
                }
                else
                {
                    LastResult = result;

                    OnSubmitButtonClick();
                }
            }
        }

        #endregion

        ////////////////////////////
        /// Buttons functions
        ////////////////////////////

        #region Buttons functions

        protected override void HelpAction(bool calledByHelper)
        {
            // The selected button's wrong colour is reset before half of the wrong buttons are
            // hidden.
            if (_choiceSelected != -1)
                _buttons[_choiceSelected - 1].ButtonImage.color = _normalColor;

            _delayedTimeError = DelayedTimeError();
            StartCoroutine(_delayedTimeError);

            base.HelpAction(calledByHelper);
        }

        #endregion

        #endregion
	
	    #region public functions
	    public void OnBoxSelected(int clickedBox)
	    {
		    // Accepts only one click until ResetStatement or DelayedTimeError clears _isClick. The
		    // clickedBox argument is a 1-based button number.
		    if (_isClick) return;
		    _isClick = true;
		    _choiceSelected = clickedBox;
		    
		    SubmitResult();
	    }
	    
	    public void LockingUI()
	    {
		    LockUI();
	    }
	    
	    public void UnLockingUI()
	    {
		    UnLockUI();
	    }

	    private void ConfigureInterface(bool active)
	    {
		    // The active flag comes from Start: it is false for packs listed in PRE_SCHOOL_PACKS.
		    _interfaceReferences.ApplyInterfaceConfiguration(new InterfaceConfiguration(active));
	    }
	    #endregion
    }
}
