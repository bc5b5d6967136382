/*
 * Runs a matching exercise over variations 729–739. Each round either shows a numeral in the
 * display zone with picture representations on the buttons (Text statements), or shows a picture
 * in the display with numerals on the buttons (Sprite statements). Generate picks a representation
 * type, fills _numbersToDisplay with one distinct number per button, and draws the answer from it.
 * Buttons and _numbersToDisplay share indexes, so the returned index marks the correct button.
 * _usedNumbers keeps answers from repeating until every value in the range has been asked, and
 * _previousRepresentation keeps the same picture type from appearing twice in a row when another
 * is allowed.
 */
using System.Collections.Generic;
using Contents.Motors.Commons;
using Contents.Motors.MSU.A173;
using Contents.Motors.Shared;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using Utils;

namespace Contents.Motors.MSU
{
    public class A173VariationBlock : MSUVariationBlock
    {
        #region FIELDS
        
        private const int STEPS = 1;
        private const int HELPS = 1;
        private const int MAX_DICE_VALUE = 6;
        private const int MIN_DICE_VALUE = 1;
        private const int BUTTONS_FONT_SIZE = 100;
        private const int CENTER_TEXT_SIZE = 400;
        private const string TEXT_STATEMENT_ID = "C417";
        private const string SPRITE_STATEMENT_ID = "S60";

        private readonly List<NumberRepresentation.RepresentationType> INITIAL_PACKS = new List<NumberRepresentation.RepresentationType>
        {
            NumberRepresentation.RepresentationType.Dices,
            NumberRepresentation.RepresentationType.Hands,
        };
        
        private readonly List<NumberRepresentation.RepresentationType> FULL_PACKS = new List<NumberRepresentation.RepresentationType>
        {
            NumberRepresentation.RepresentationType.Dices,
            NumberRepresentation.RepresentationType.Hands,
            NumberRepresentation.RepresentationType.Eggs,
        };

        private readonly InterfaceConfiguration _interfaceConfiguration = new InterfaceConfiguration(false);
        
        /// <summary>
        /// Keyed by variation id; filled by InitializeVariations and read once in OnVariationInit.
        /// </summary>
        private Dictionary<int, A173Parameters> _variationsParameters;
        private A173Parameters _currentParameters;
        private TextMeshProUGUI _textMesh;
        private NumberAsSprites _numberAsSprites;
        /// <summary>
        /// Type used in the last round; compared in CheckIfRepeatedType to avoid back-to-back
        /// repeats.
        /// </summary>
        private NumberRepresentation.RepresentationType _previousRepresentation;
        /// <summary>
        /// Kept after SelectAnswer so SetStatementText can put the answer into the text statement.
        /// </summary>
        private int _currentAnswer;
        
        private BackgroundConfiguration _backgroundConfiguration = new BackgroundConfiguration(BackgroundConfiguration.CompositionType.Bubbles);
        private StepsConfiguration _stepsConfiguration = new StepsConfiguration(STEPS, HELPS);
        
        /// <summary>
        /// One entry per button, in button order: entry i is what button i shows.
        /// </summary>
        private List<int> _numbersToDisplay = new List<int>();
        /// <summary>
        /// Answers already asked. HandleUsedNumbers clears it once it holds as many values as the
        /// range contains.
        /// </summary>
        private List<int> _usedNumbers = new List<int>();

        /// <summary>
        /// Chooses what goes on the buttons. Text statements put pictures on the buttons; Sprite
        /// statements put numerals on them and ignore the type.
        /// </summary>
        private Dictionary<A173Parameters.StatementType, UnityAction<MSUButton, int, NumberRepresentation.RepresentationType>> _buttonsPerStatement;

        /// <summary>
        /// Chooses what the display zone shows: the opposite form of what is on the buttons.
        /// </summary>
        private Dictionary<A173Parameters.StatementType, UnityAction<int, NumberRepresentation.RepresentationType>> _answerPerStatement;

        #endregion

        protected override void OnVariationInit()
        {
            InstantiateText();
            InstantiateNumberAsSprites();
            InitializeDictionaries();
            
            // The dictionaries must be filled first, because InitializeDictionaries builds
            // _variationsParameters. A variation id missing from it throws KeyNotFoundException
            // here.
            _currentParameters = _variationsParameters[MotorController.CurrentVariation];
            
            // Called last, because the base invokes the loaded callback, and the caller may then
            // ask ConfigureButtons, which reads _currentParameters.
            base.OnVariationInit();
        }

        public override InterfaceConfiguration ConfigureInterface() => _interfaceConfiguration;
        public override ButtonsConfiguration ConfigureButtons() => new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, _currentParameters.NumberOfCards);
        public override BackgroundConfiguration ConfigureBackground() => _backgroundConfiguration;
        public override StepsConfiguration ConfigureSteps() => _stepsConfiguration;

        /// <summary>
        /// Order matters: the used list is reset before the type is picked (CanUseDices reads it),
        /// and numbers must exist before buttons and answer are set.
        /// </summary>
        public override int Generate(List<MSUButton> buttons)
        {
            HandleUsedNumbers();

            var currentType = PickRepresentationType();

            GenerateNumbersToDisplay(buttons.Count, currentType);

            SetButtons(buttons, currentType);

            return SelectAnswer(currentType);
        }

        public override StatementText SetStatementText()
        {
            // Text statements embed the answer as a string argument. Sprite statements take no
            // arguments, because the answer is already shown as a picture.
            if (_currentParameters.StatementTypeValue == A173Parameters.StatementType.Text)
                return new StatementText(TEXT_STATEMENT_ID, new[] { _currentAnswer.NumberToString() });
            
            return new StatementText(SPRITE_STATEMENT_ID, null);
        }

        public override void Help(bool calledByHelper){}

        public override void ButtonsHelp(bool calledByHelper)
        {
            // Only a press that did not come from the helper hides the pressed button.
            if (calledByHelper) return;
            
            HelpController.HidePressedButton();
        }
        
        public override void Reset()
        {
            // Clears sprites, numbers and the display text so the next Generate starts from an
            // empty display.
            _numberAsSprites.DestroySprites();
            _numbersToDisplay.Clear();
            UpdateText(string.Empty);
        }

        private void HandleUsedNumbers()
        {
            // The count is inclusive. Range (0, 5) gives 6, so the sixth answer clears the list
            // before the next round.
            var totalPossibilities = _currentParameters.NumbersRange.MaxRange - _currentParameters.NumbersRange.MinRange + 1;
            if (_usedNumbers.Count >= totalPossibilities) 
                _usedNumbers.Clear();
        }
        
        private void InstantiateText()
        {
            _textMesh = Object.Instantiate(Dependencies.TextTemplate, Dependencies.DisplayZone).GetComponent<TextMeshProUGUI>();
            _textMesh.color = Color.black;
        }

        private void UpdateText(string text) => _textMesh.text = text;

        private void InstantiateNumberAsSprites()
        {
            _numberAsSprites = Dependencies.NumberAsSprites;
            _numberAsSprites.Initialization();
        }
        
        private void InitializeDictionaries()
        {
            _buttonsPerStatement = new Dictionary<A173Parameters.StatementType, UnityAction<MSUButton, int, NumberRepresentation.RepresentationType>>
            {
                { A173Parameters.StatementType.Text, SetSpritesInButton },
                { A173Parameters.StatementType.Sprite, (MSUButton button, int value, NumberRepresentation.RepresentationType _) => { SetNumbersInButton(button, value); } }
            };
            
            _answerPerStatement = new Dictionary<A173Parameters.StatementType, UnityAction<int, NumberRepresentation.RepresentationType>>
            {
                { A173Parameters.StatementType.Text, (int value, NumberRepresentation.RepresentationType _) => { SetDisplayAsNumber(value); } },
                { A173Parameters.StatementType.Sprite, SetDisplayAsSprite }
            };
            
            InitializeVariations();
        }
        
        private void InitializeVariations()
        {
            // Each entry pairs a number range, a count, a representation list and a statement
            // type. The ids match those that MSUVariationsManager maps to this block.
            _variationsParameters = new Dictionary<int, A173Parameters>
            {
                {729, new A173Parameters(new Range(1, 3),  3, INITIAL_PACKS, A173Parameters.StatementType.Sprite)},
                {730, new A173Parameters(new Range(1, 4),  3, INITIAL_PACKS, A173Parameters.StatementType.Sprite)},
                {731, new A173Parameters(new Range(0, 5),  3, INITIAL_PACKS, A173Parameters.StatementType.Sprite)},
                {732, new A173Parameters(new Range(0, 6),  3, FULL_PACKS, A173Parameters.StatementType.Sprite)},
                {733, new A173Parameters(new Range(0, 7),  4, FULL_PACKS, A173Parameters.StatementType.Sprite)},
                {734, new A173Parameters(new Range(0, 10), 4, FULL_PACKS, A173Parameters.StatementType.Sprite)},
                {735, new A173Parameters(new Range(1, 3),  3, INITIAL_PACKS, A173Parameters.StatementType.Text)},
                {736, new A173Parameters(new Range(0, 4),  3, INITIAL_PACKS, A173Parameters.StatementType.Text)},
                {737, new A173Parameters(new Range(0, 6),  3, FULL_PACKS, A173Parameters.StatementType.Text)},
                {738, new A173Parameters(new Range(0, 7),  4, FULL_PACKS, A173Parameters.StatementType.Text)},
                {739, new A173Parameters(new Range(0, 10), 4, FULL_PACKS, A173Parameters.StatementType.Text)}
            };
        }

        private NumberRepresentation.RepresentationType RandomRepresentationType(List<NumberRepresentation.RepresentationType> avoidedTypes)
        {
            // Draws uniformly from the variation's representations and calls itself again until
            // the type is not in avoidedTypes.
            var type = _currentParameters.Representations[Random.Range(0, _currentParameters.Representations.Count)];
            return avoidedTypes.Contains(type) ? RandomRepresentationType(avoidedTypes) : type;
        }
        
        /// <summary>
        /// Builds the picture for value under the button, passing the full variation range along
        /// with the chosen type.
        /// </summary>
        private void SetSpritesInButton(MSUButton button, int value, NumberRepresentation.RepresentationType currentType) => _numberAsSprites.SetRepresentation(value, button.InstantiationParent, _currentParameters.NumbersRange, currentType);
        
        private void SetNumbersInButton(MSUButton button, int value)
        {
            button.Text = value.NumberToString();
            button.TextField.fontSize = BUTTONS_FONT_SIZE;
        }

        private void SetDisplayAsSprite(int value, NumberRepresentation.RepresentationType currentType) => _numberAsSprites.SetRepresentation(value, Dependencies.DisplayZone, _currentParameters.NumbersRange, currentType);

        private void SetDisplayAsNumber(int value)
        {
            UpdateText(value.ToString());
            // Auto sizing is turned off so that the fixed 400 size holds; with it on, TextMeshPro
            // would resize the text itself.
            _textMesh.fontSize = CENTER_TEXT_SIZE;
            _textMesh.enableAutoSizing = false;
        }
        
        private NumberRepresentation.RepresentationType PickRepresentationType()
        {
            var avoidedTypes = new List<NumberRepresentation.RepresentationType>();

            // Dice only cover 1–6. They are excluded when the range starts above 6 or when every
            // dice value in the range is already used. Without this, GenerateNumbersToDisplay
            // could never draw an unused value.
            if (_currentParameters.NumbersRange.MinRange > MAX_DICE_VALUE || !CanUseDices())
                avoidedTypes.Add(NumberRepresentation.RepresentationType.Dices);

            NumberRepresentation.RepresentationType type;
            
            // With INITIAL_PACKS and Hands used last round, Hands is drawn again until Dices comes
            // up. If Dices is avoided, only one type is left and Hands may repeat.
            do type = RandomRepresentationType(avoidedTypes);
            while (CheckIfRepeatedType(type, avoidedTypes));

            _previousRepresentation = type;
            
            return type;
        }

        /// <summary>
        /// A repeat is rejected only when more than one allowed type remains. That keeps the loop
        /// in PickRepresentationType from spinning forever.
        /// </summary>
        private bool CheckIfRepeatedType(NumberRepresentation.RepresentationType representationType, List<NumberRepresentation.RepresentationType> avoidedTypes) => representationType == _previousRepresentation && (_currentParameters.Representations.Count - avoidedTypes.Count) > 1;

        private int SelectAnswer(NumberRepresentation.RepresentationType currentType)
        {
            int index;

            // At least one displayed number is unused, because GenerateNumbersToDisplay redraws
            // until that holds, so this loop ends.
            do index = Random.Range(0, _numbersToDisplay.Count);
            while (_usedNumbers.Contains(_numbersToDisplay[index]));
            
            _currentAnswer = _numbersToDisplay[index];
            _usedNumbers.Add(_currentAnswer);

            _answerPerStatement[_currentParameters.StatementTypeValue].Invoke(_currentAnswer, currentType);

            // The index is also the button index, since SetButtons gave button i the value
            // _numbersToDisplay[i].
            return index;
        }
        
        private void SetButtons(List<MSUButton> buttons, NumberRepresentation.RepresentationType currentType)
        {
            for (var i = 0; i < buttons.Count; i++) 
                _buttonsPerStatement[_currentParameters.StatementTypeValue].Invoke(buttons[i], _numbersToDisplay[i], currentType);
        }
        
        private void GenerateNumbersToDisplay(int numberOfButtons, NumberRepresentation.RepresentationType currentType)
        {
            var currentRange = _currentParameters.NumbersRange;
            var minRange = currentRange.MinRange;
            var maxRange = currentRange.MaxRange;

            // Dice faces are limited to 1–6, so a range of (0, 10) becomes (1, 6) when dice are
            // chosen.
            if (currentType == NumberRepresentation.RepresentationType.Dices)
            {
                if (currentRange.MaxRange > MAX_DICE_VALUE)
                    maxRange = MAX_DICE_VALUE;
                
                if (currentRange.MinRange < MIN_DICE_VALUE) 
                    minRange = MIN_DICE_VALUE;
            }
            
            var range = new Range(minRange, maxRange);
            
            do
            {
                // Reset the list to draw new numbers if all numbers were used
                _numbersToDisplay.Clear();
                
                // Draws distinct values, so the range must hold at least as many values as there
                // are buttons. For Range(1, 3) with three buttons, every set is {1, 2, 3} in some
                // order.
                for (var h = 0; h < numberOfButtons; h++)
                {
                    int num;

                    // Generate new number while it's used
                    do num = Random.Range(range.MinRange, range.MaxRange + 1);
                    while (_numbersToDisplay.Contains(num));

                    _numbersToDisplay.Add(num);
                }
            } while (CheckIfAllNumbersUsed(_numbersToDisplay));
        }
        
        /// <summary>
        /// Returns true only if every number in the list is in _usedNumbers. An empty list returns
        /// true.
        /// </summary>
        private bool CheckIfAllNumbersUsed(List<int> numbersToCheck)
        {
            foreach (var num in numbersToCheck)
            {
                if (!_usedNumbers.Contains(num)) return false;
            }

            return true;
        }
        
        /// <summary>
        /// True as soon as any value in the variation's range is both between 1 and 6 and not yet
        /// used. For range (0, 10) with 1–6 all used, it returns false.
        /// </summary>
        private bool CanUseDices()
        {
            var canUseDices = false;
            var minRange = _currentParameters.NumbersRange.MinRange;
            var maxRange = _currentParameters.NumbersRange.MaxRange;
            bool diceInRange;

            for (var i = minRange; i <= maxRange; i++)
            {
                diceInRange = i >= MIN_DICE_VALUE && i <= MAX_DICE_VALUE;
                if (!_usedNumbers.Contains(i) && diceInRange)
                {
                    canUseDices = true;
                    break;
                }
            }

            return canUseDices;
        }
    }
}
