/*
 * Builds one multiple-choice question about number series for the variation ids 593 to 596. Each
 * question is either a repeating pattern or an increasing series. A repeating pattern is a letter
 * template such as "ABC" filled with random integers or fractions. An increasing series has a
 * constant step, and that step is the answer. GenerateVariation creates the Statement, picks which
 * of the four option slots is correct and then dispatches to the variation's logic. That logic
 * writes the series into the shared statement text or the shared fraction generator, and fills the
 * options as plain text or as fraction generators placed in the buttons. The fields set during
 * generation later steer Help's coroutine choice. ResetStatement destroys the objects recorded for
 * options and help.
 */
using System.Collections.Generic;
using Contents.Motors.Commons.Fractions;
using Contents.Motors.Commons.Helpers;
using Contents.Motors.Commons.Series;
using Core.UI.Others;
using TMPro;
using UnityEngine;
using Utils;
using static Motor1Controller;

namespace Contents.Motors.Motor1 {
    
    /// <summary>
    /// Generates and resets the questions for one block of variations and runs their step-by-step
    /// help. State is kept in fields between GenerateVariation, Help and ResetStatement, so one
    /// instance serves one question at a time.
    /// </summary>
    [HelpURL("https://docs.example/b10-variation-block")]
    public class B10VariationBlock : VariationBlockM1 {

        /// <summary>
        /// Prefix of every step answer, so a step of 3 is offered as "+3". Fraction answers carry
        /// it through Pretext instead.
        /// </summary>
        private const string POSITIVE_SIGN = "+";
        private const string DASH_SEPARATOR = " – ";
        private const string COMMA_SEPARATOR = ",";

        /// <summary>
        /// Used together with the next constant for the statement fraction cell height, (18 -
        /// fraction count) * 20. For example, 5 fractions give 260 and 7 give 220, so longer series
        /// get flatter cells.
        /// </summary>
        private const int Y_RELATION_MULTIPLY1 = 18;
        private const int Y_RELATION_MULTIPLY2 = 20;
        /// <summary>
        /// Option boxes holding fewer than this many fractions get 60-high cells. Boxes holding
        /// this many or more get 40-high cells so that they fit.
        /// </summary>
        private const int MAX_REPETITIVE_FRACTIONS = 7;
        /// <summary>
        /// Delay in seconds between revealed characters or fractions in the help animations. The
        /// long value marks pauses at pattern boundaries.
        /// </summary>
        private const float HELP_ANIMATION_SPEED_SHORT = 0.05f;
        private const float HELP_ANIMATION_SPEED_LONG = 0.3f;
        private const int NUM_BOXES = 4;

        /// <summary>
        /// Added to the top-left corner of the last character of the first term, to place the
        /// increasing-series help popup in the statement text's local space.
        /// </summary>
        private readonly Vector3 POPUP_OFFSET = new Vector3(141.0f, 153.0f);
        
        #region Common Variables
        /// <summary>
        /// Question under construction. It is recreated by each GenerateVariation, and option flags
        /// and texts are written into it.
        /// </summary>
        private Statement _statement;
        /// <summary>
        /// Maps a variation id to its logic method. It is rebuilt on each GenerateVariation call.
        /// </summary>
        private Dictionary<string, System.Action> _variationsLogicDictionary;

        /// <summary>
        /// For integer repetition this first holds the letter template and is then replaced by its
        /// rendered numbers. For increasing series it holds the "+step" text. Fraction repetition
        /// leaves it as the letter template, which the fraction help animation reads for the
        /// pattern length.
        /// </summary>
        private string _correctPattern;
        /// <summary>
        /// Rendered correct pattern for the fraction repetition case, shown in the correct option
        /// box.
        /// </summary>
        private FractionSerieData[] _correctFractionPattern;
        /// <summary>
        /// Single fraction step shown as the correct answer in the increasing fraction cases. The
        /// fraction help popup shows it too.
        /// </summary>
        private FractionSerieData _correctIncreasingFractionPattern;
        
        /// <summary>
        /// Exactly three distractors are needed, because the option fillers read indices 0 to 2
        /// after shuffling.
        /// </summary>
        private string[] _incorrectPatterns;
        private FractionSerieData[][] _incorrectFractionPatterns;
        private FractionSerieData[] _incorrectIncreasingFractionPatterns;
        
        /// <summary>
        /// Pool of positive fractions. Increasing steps are drawn from it, and fraction repetition
        /// patterns are rendered from it.
        /// </summary>
        private FractionData[] _commonFractionNumbers = {
            new FractionData(1, 2), new FractionData(1, 3),
            new FractionData(2, 3), new FractionData(1, 4),
            new FractionData(3, 4), new FractionData(1, 8)
        };
        
        /// <summary>
        /// Negative counterparts used by variation 595 for decreasing fraction series.
        /// </summary>
        private FractionData[] _commonNegativeFractionNumbers = {
            new FractionData(-1, 2), new FractionData(-1, 3),
            new FractionData(-2, 3), new FractionData(-1, 4),
            new FractionData(-3, 4), new FractionData(-1, 8)
        };
        
        /// <summary>
        /// Number of terms shown in the statement. The fraction help animations also use it as the
        /// count of fractions to hide and reveal.
        /// </summary>
        private int _numbersShown;
        private int[] _integerNumbers;
        /// <summary>
        /// Its "+" text is the correct answer in the integer increasing cases.
        /// </summary>
        private int _valueD;
        /// <summary>
        /// Passed as the series' starting value. IncreasingSeriesHelpAnimation searches the
        /// statement text for it.
        /// </summary>
        private int _valueA1;
        private NumberSeriesGenerator _numberSeriesGenerator = new NumberSeriesGenerator();
        private List<GameObject> _fractionSeriesObjects = new List<GameObject>();
        /// <summary>
        /// RGB (0, 190/255, 0), used to highlight the pattern and the answer in help.
        /// </summary>
        private Color _patternColor = new Color(0, 190.0f / 255.0f, 0);
        #endregion
        
        #region Help Variables
        /// <summary>
        /// Slot index 0 to 3 of the correct option. It is chosen once per question, before any
        /// options are filled.
        /// </summary>
        private int _correctOptionNum;
        /// <summary>
        /// Selects between the repetition and increasing help animations.
        /// </summary>
        private bool _isRepetition;
        /// <summary>
        /// Selects between the text and fraction help animations.
        /// </summary>
        private bool _isFraction;
        /// <summary>
        /// Text searched for in the statement to find where the first term ends. It is switched to
        /// the dash separator only by the decimal case of variation 596.
        /// </summary>
        private string _helpSeparator = COMMA_SEPARATOR;

        /// <summary>
        /// Popups created by help, destroyed and cleared in ResetStatement.
        /// </summary>
        private HashSet<GameObject> _helpObjects = new HashSet<GameObject>();
        #endregion

        #region Variation Methods
        /// <summary>
        /// The order matters here. The Statement must exist before SetCorrectOptions writes its
        /// flags, and _correctOptionNum must be set before the variation logic fills the option
        /// slots. An id missing from the dictionary makes the indexer throw KeyNotFoundException.
        /// </summary>
        protected override Statement GenerateVariation(string variationId) {
            _statement = new Statement();
            Dependencies.MotorController.SetStatementText("S4472");
            Dependencies.MotorController.ChangeHelpsComposition(2);
            Dependencies.MotorController.ChangeStepComposition(2);

            // Coin flip between a repeating and an increasing series. Variation 596 overrides it
            // to false.
            _isRepetition = Random.value > 0.5f;

            _variationsLogicDictionary = new Dictionary<string, System.Action>() {
                {"593", Variation593Logic},
                {"594", Variation594Logic},
                {"595", Variation595Logic},
                {"596", Variation596Logic}
            };
            
            SetCorrectOptions();
            // Runs the chosen variation's generation, which fills the statement series and the
            // four options.
            _variationsLogicDictionary[variationId]();
            
            // Lets the statement text autosize between 100 and 140 points, whichever content was
            // written into it.
            TextMeshProUGUI statementText = Dependencies.Resources.AdditionalStatementText;
            statementText.fontSizeMax = 140;
            statementText.fontSizeMin = 100;

            return _statement;
        }
        #region Variation593
        
        /// <summary>
        /// Integer-only variation. For repetition the template is chosen first, then rendered into
        /// numbers, and only then are the options filled with the rendered strings.
        /// </summary>
        private void Variation593Logic() {
            if(_isRepetition) {
                Var593Repetition();
                GenerateStatementNumbers();
            } else {
                Var593Increasing();
            }
            
            SetOptionsTexts();
            // Text help is used for both the repetition and increasing branches of this variation.
            _isFraction = false;
        }
        
        /// <summary>
        /// Picks one of three letter templates with equally likely cases. Each case sets the
        /// distractor templates, the term count and distinct integers, one per distinct letter.
        /// </summary>
        private void Var593Repetition() {
            switch (Random.Range(0, 3)) {
                case 0:
                    _correctPattern = "AB";
                    _incorrectPatterns = new[] {"A", "B", "ABA"};
                    // Random.Range with ints excludes the upper bound, so this gives 5 to 7 terms.
                    _numbersShown = Random.Range(5, 8);
                    _integerNumbers = SetIntegerNumbers(1, 9, 2);
                    break;
                case 1:
                    _correctPattern = "ABC";
                    _incorrectPatterns = new[] {"AB", "CBA", "ABCA"};
                    _numbersShown = Random.Range(5, 8);
                    _integerNumbers = SetIntegerNumbers(1, 20, 3);
                    break;
                case 2:
                    _correctPattern = "ABBA";
                    _incorrectPatterns = new[] {"AB", "ABA", "ABB"};
                    _numbersShown = Random.Range(8, 11);
                    _integerNumbers = SetIntegerNumbers(1, 9, 2);
                    break;
            }
        }
        
        /// <summary>
        /// Integer increasing series. The step is 1 to 10 and the start is 0 to 20. For example, a
        /// step of 3 yields distractors built from 7, 4 and 2, and the correct answer "+3".
        /// </summary>
        private void Var593Increasing() {
            _valueD = Random.Range(1, 11);
            // The term count is kept locally here, and _numbersShown is not updated in this
            // branch.
            int numbers = Random.Range(5, 8);
            _valueA1 = Random.Range(0, 21);
            string statement = _numberSeriesGenerator.GenerateIncreasingSerie(_valueD, numbers, _valueA1, ", ");
            Dependencies.Resources.AdditionalStatementText.text = statement;

            // Distractors are 2d+1, d+1 and d-1 around the correct step d.
            _incorrectPatterns = new[] {
                POSITIVE_SIGN + UtilFunctions.NumberToString(2 * _valueD + 1),
                POSITIVE_SIGN + UtilFunctions.NumberToString(_valueD + 1),
                POSITIVE_SIGN + UtilFunctions.NumberToString(_valueD - 1)
            };
            _correctPattern = POSITIVE_SIGN + UtilFunctions.NumberToString(_valueD);
        }
        
        /// <summary>
        /// Returns `quantity` distinct random integers in [min, max], found by retrying until an
        /// unused value is drawn. When the range is narrower than `quantity`, it instead returns
        /// the consecutive values from min up to, but not including, max.
        /// </summary>
        private int[] SetIntegerNumbers(int min, int max, int quantity) {
            List<int> integerNumbers = new List<int>();
            // Guarding here ensures the retry loop below only runs when at least quantity+1
            // distinct values exist, so it always finds enough. For example, (1, 9, 2) takes the
            // loop, while (1, 2, 3) returns just [1].
            if(max - min < quantity) {
                for(int idx = min; idx < max; idx++) {
                    integerNumbers.Add(idx);
                }
                return integerNumbers.ToArray();
            }
            
            int counter = 0;

            while(counter < quantity) {
                // max+1 makes the upper bound reachable, because the int overload excludes its
                // second argument.
                int value = Random.Range(min, max+1);
            
                if(integerNumbers.Contains(value)) {
                    continue;
                }

                integerNumbers.Add(value);
                counter++;
            }

            return integerNumbers.ToArray();
        }
        #endregion
        #region Variation594
        
        /// <summary>
        /// Same flow as variation 593, with longer templates and a larger starting value for the
        /// increasing series.
        /// </summary>
        private void Variation594Logic() {
            if(_isRepetition) {
                Var594Repetition();
                GenerateStatementNumbers();
            } else {
                Var594Increasing();
            }
            
            SetOptionsTexts();
            _isFraction = false;
        }
        
        /// <summary>
        /// The step is 1 to 12 and the start is 50 to 70. The distractors use the same 2d+1, d+1
        /// and d-1 rule as variation 593.
        /// </summary>
        private void Var594Increasing() {
            _valueD = Random.Range(1, 13);
            _valueA1 = Random.Range(50, 71);
            _numbersShown = Random.Range(5, 8);
            string statement = _numberSeriesGenerator.GenerateIncreasingSerie(_valueD, _numbersShown, _valueA1, ", ");
            Dependencies.Resources.AdditionalStatementText.text = statement;

            _incorrectPatterns = new[] {
                POSITIVE_SIGN + UtilFunctions.NumberToString(2 * _valueD + 1),
                POSITIVE_SIGN + UtilFunctions.NumberToString(_valueD + 1),
                POSITIVE_SIGN + UtilFunctions.NumberToString(_valueD - 1)
            };
            _correctPattern = POSITIVE_SIGN + UtilFunctions.NumberToString(_valueD);
        }
        
        /// <summary>
        /// The templates here have three or four distinct letters and 9 to 11 terms. Each case
        /// draws as many distinct integers as its template has distinct letters.
        /// </summary>
        private void Var594Repetition() {
            switch (Random.Range(0, 3)) {
                case 0:
                    _correctPattern = "ABCD";
                    _incorrectPatterns = new[] {
                        "ABCDA", "ABCDB", "ABDC"
                    };
                    _numbersShown = Random.Range(9, 12);
                    _integerNumbers = SetIntegerNumbers(1, 9, 4);
                    break;
                case 1:
                    _correctPattern = "ABAC";
                    _incorrectPatterns = new[] {
                        "ABC", "AABC", "ABACA"
                    };
                    _numbersShown = Random.Range(9, 12);
                    _integerNumbers = SetIntegerNumbers(1, 20, 3);
                    break;
                case 2:
                    _correctPattern = "ABBC";
                    _incorrectPatterns = new[] {
                        "ABBCA", "ABC", "ABBCAB"
                    };
                    _numbersShown = Random.Range(9, 12);
                    _integerNumbers = SetIntegerNumbers(1, 9, 3);
                    break;
            }
        }
        #endregion
        #region Variation595
        
        /// <summary>
        /// The fraction increasing branch sets its options and help flag here. The repetition
        /// branch sets both itself, because it may produce either fractions or integers.
        /// </summary>
        private void Variation595Logic() {
            if(_isRepetition) {
                Var595Repetition();
            } else {
                Var595Increasing();
                SetOptionIncreasingFractions();
                _isFraction = true;
            }
        }
        /// <summary>
        /// Half the time this is a fraction "ABC" pattern drawn from the common fractions and shown
        /// in the fraction generator. Otherwise it is an integer "ABABB" pattern with 11 to 13
        /// terms shown as text.
        /// </summary>
        private void Var595Repetition() {
            if(Random.value < 0.5f) {
                // The shared fraction generator is enabled only on the fraction path.
                // ResetStatement disables it again.
                Dependencies.FractionSeriesGenerator.SetStatus(true);
                _correctPattern = "ABC";
                _incorrectPatterns = new[] {
                    "AB", "CBA", "ABCA"
                };
                _numbersShown = Random.Range(5, 8);
                GenerateStatementFractionNumbers();
                SetOptionRepetitiveFractions();
                _isFraction = true;
            } else {
                _correctPattern = "ABABB";
                _incorrectPatterns = new[] {
                    "ABA", "AB", "ABAB"
                };
                _numbersShown = Random.Range(11, 14);
                // Three distinct integers from 10 to 30, one each for the letters A and B and one
                // more.
                _integerNumbers = SetIntegerNumbers(10, 30, 3);
                GenerateStatementNumbers();
                SetOptionsTexts();
                _isFraction = false;
            }
        }
        /// <summary>
        /// Draws a positive step with a start of 0 to 10, or a negative step with a start of 5 to
        /// 10. It renders the series as fractions and builds one correct step and three distractor
        /// steps.
        /// </summary>
        private void Var595Increasing() {
            FractionData[] fractions;
            int valueA1;
            if(Random.value > 0.5f) {
                fractions = _commonFractionNumbers;
                valueA1 = Random.Range(0, 11);
            } else {
                fractions = _commonNegativeFractionNumbers;
                valueA1 = Random.Range(5, 11);
            }
            
            // Random.Range with ints excludes the length, so every index of the six-entry array
            // can be chosen.
            int randomValue = Random.Range(0, fractions.Length); 
            FractionData fraction = fractions[randomValue];
            _numbersShown = Random.Range(5, 8);
            FractionSerieData[] statement = _numberSeriesGenerator.GenerateIncreasingSerie(fraction, _numbersShown, valueA1, ", ");
            Dependencies.FractionSeriesGenerator.SetStatus(true);
            Dependencies.FractionSeriesGenerator.GenerateFractionSerie(statement);
            Dependencies.FractionSeriesGenerator.SetCellSize(new Vector2(250, 200), 1.0f);
            // The distractors are the numerator doubled, the numerator minus the denominator, and
            // the denominator doubled. For example, 1/4 gives 2/4, -3/4 and 1/8, and -1/3 gives
            // -2/3, -4/3 and -1/6.
            _incorrectIncreasingFractionPatterns = new[] {
                new FractionSerieData(fraction.Numerator * 2, fraction.Denominator),
                new FractionSerieData(fraction.Numerator - fraction.Denominator, fraction.Denominator),
                new FractionSerieData(fraction.Numerator, fraction.Denominator * 2)
            };

            // Only values with a positive numerator get a leading "+". In the 1/4 example, 2/4 and
            // 1/8 are prefixed and -3/4 is not.
            for(int idx = 0; idx < _incorrectIncreasingFractionPatterns.Length; idx++) {
                _incorrectIncreasingFractionPatterns[idx].Pretext = _incorrectIncreasingFractionPatterns[idx].Numerator > 0
                    ? POSITIVE_SIGN
                    : string.Empty;
            }
            
            // The same sign rule applies to the correct step. A negative step such as -1/3 is
            // shown without a prefix.
            _correctIncreasingFractionPattern = new FractionSerieData(fraction);
            _correctIncreasingFractionPattern.Pretext = _correctIncreasingFractionPattern.Numerator > 0 ? POSITIVE_SIGN : string.Empty;
        }
        #endregion
        #region Variation596
        
        /// <summary>
        /// Always an increasing series. It is either a positive fraction step or a decimal step,
        /// chosen with equal chance.
        /// </summary>
        private void Variation596Logic() {
            // Forces the increasing help animations, whatever the coin flip in GenerateVariation
            // chose.
            _isRepetition = false;
            
            if(Random.value < 0.5f) {
                Dependencies.FractionSeriesGenerator.SetStatus(true);
                Var596Increasing1();
                SetOptionIncreasingFractions();
                _isFraction = true;
            } else {
                Var596Increasing2();
                SetOptionsTexts();
                _isFraction = false;
            }
        }
        
        /// <summary>
        /// Positive fractions only, so the correct answer and all three distractors carry "+". For
        /// example, 2/3 gives distractors 4/3, 5/3 (numerator plus denominator) and 2/6.
        /// </summary>
        private void Var596Increasing1() {
            int randomValue = Random.Range(0, _commonFractionNumbers.Length); 
            FractionData fraction = _commonFractionNumbers[randomValue];
            _numbersShown = Random.Range(5, 8);
            _valueA1 = Random.Range(0, 11);
            FractionSerieData[] statement = _numberSeriesGenerator.GenerateIncreasingSerie(fraction, _numbersShown, _valueA1, ", ");
            Dependencies.FractionSeriesGenerator.GenerateFractionSerie(statement);
            Dependencies.FractionSeriesGenerator.SetCellSize(new Vector2(250, 200), 1.0f);
            _incorrectIncreasingFractionPatterns = new[] {
                new FractionSerieData(fraction.Numerator * 2, fraction.Denominator, POSITIVE_SIGN, string.Empty),
                new FractionSerieData(fraction.Numerator + fraction.Denominator, fraction.Denominator, POSITIVE_SIGN, string.Empty),
                new FractionSerieData(fraction.Numerator, fraction.Denominator * 2, POSITIVE_SIGN, string.Empty)
            };

            _correctIncreasingFractionPattern = new FractionSerieData(fraction);
            _correctIncreasingFractionPattern.Pretext = POSITIVE_SIGN;
        }
        
        private void Var596Increasing2() {
            // One decimal step from 1.1 to 10.0, made from tenths 0.1 to 1.0 plus a whole part of
            // 1 to 9. For example, 0.3 + 4 gives 4.3.
            float valueD = Random.Range(1, 11) / 10.0f + Random.Range(1, 10);
            _numbersShown = Random.Range(5, 8);
            _valueA1 = Random.Range(0, 11);
            // The extra argument 1 is passed alongside the dash separator that divides the terms.
            string statement = _numberSeriesGenerator.GenerateIncreasingSerie(valueD, _numbersShown, _valueA1, 1, DASH_SEPARATOR);
            // The help popup searches for this separator to find the end of the first term.
            _helpSeparator = DASH_SEPARATOR;
            Dependencies.Resources.AdditionalStatementText.text = statement;

            // Distractors are step+0.1, step+1 and step-0.1, each rounded to one decimal so float
            // error does not appear in the text. For 4.3 they are 4.4, 5.3 and 4.2.
            _incorrectPatterns = new[] {
                POSITIVE_SIGN + UtilFunctions.NumberToString(UtilFunctions.RoundToDecimalPoints(valueD + 0.1f, 1)),
                POSITIVE_SIGN + UtilFunctions.NumberToString(UtilFunctions.RoundToDecimalPoints(valueD + 1, 1)),
                POSITIVE_SIGN + UtilFunctions.NumberToString(UtilFunctions.RoundToDecimalPoints(valueD - 0.1f, 1))
            };
            _correctPattern = POSITIVE_SIGN + UtilFunctions.NumberToString(UtilFunctions.RoundToDecimalPoints(valueD, 1));
        }
        #endregion
        #region AdditionalMethods
        /// <summary>
        /// The statement must be generated while _correctPattern still holds the letter template.
        /// Both fields are then replaced by their rendered number strings, which the option texts
        /// and the help animation search use.
        /// </summary>
        private void GenerateStatementNumbers() {
            string statement = _numberSeriesGenerator.GenerateRepetitionSerieWithRange(_integerNumbers, _correctPattern, _numbersShown, true);
            Dependencies.Resources.AdditionalStatementText.text = statement;

            // After this, _correctPattern is the rendered repeat, which
            // RepetitionSeriesHelpAnimation looks for in the statement text.
            _correctPattern = _numberSeriesGenerator.GenerateRepetitionSerie(_integerNumbers, _correctPattern);
            _incorrectPatterns = _numberSeriesGenerator.GenerateRepetitionSerie(_integerNumbers, _incorrectPatterns);
        }
        
        /// <summary>
        /// Renders the letter template with the common fractions into the shared fraction
        /// generator. It also renders the correct and incorrect templates as fraction arrays for
        /// the option boxes, leaving _correctPattern as letters.
        /// </summary>
        private void GenerateStatementFractionNumbers() {
            FractionSerieData[] statement = _numberSeriesGenerator.GenerateRepetitionSerieWithRange(_commonFractionNumbers, _correctPattern, _numbersShown);
             Dependencies.FractionSeriesGenerator.GenerateFractionSerie(statement);
             // The cell height shrinks as the series grows, (18 - count) * 20. For example, 6
             // fractions give a height of 240.
             Dependencies.FractionSeriesGenerator.SetCellSize(new Vector2(250, (Y_RELATION_MULTIPLY1-statement.Length)*Y_RELATION_MULTIPLY2), 1.0f);

             _correctFractionPattern = _numberSeriesGenerator.GenerateRepetitionSerie(_commonFractionNumbers, _correctPattern);
             _incorrectFractionPatterns = _numberSeriesGenerator.GenerateRepetitionSerie(_commonFractionNumbers, _incorrectPatterns);
        }
        
        /// <summary>
        /// Marks one random slot correct and the other three as discards. Every later option filler
        /// places the correct answer in the same slot.
        /// </summary>
        private void SetCorrectOptions() {
            // Gives 0 to 3, because the int overload excludes 4.
            _correctOptionNum = Random.Range(0, 4);

            switch(_correctOptionNum) {
                case 0:
                    _statement._OP1Correcta = true;
                    _statement._OP1EsDescarta = false;
                    _statement._OP2Correcta = false;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3Correcta = false;
                    _statement._OP3EsDescarta = true;
                    _statement._OP4Correcta = false;
                    _statement._OP4EsDescarta = true;
                    break;
                case 1:
                    _statement._OP1Correcta = false;
                    _statement._OP1EsDescarta = true;
                    _statement._OP2Correcta = true;
                    _statement._OP2EsDescarta = false;
                    _statement._OP3Correcta = false;
                    _statement._OP3EsDescarta = true;
                    _statement._OP4Correcta = false;
                    _statement._OP4EsDescarta = true;
                    break;
                case 2:
                    _statement._OP1Correcta = false;
                    _statement._OP1EsDescarta = true;
                    _statement._OP2Correcta = false;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3Correcta = true;
                    _statement._OP3EsDescarta = false;
                    _statement._OP4Correcta = false;
                    _statement._OP4EsDescarta = true;
                    break;
                case 3:
                    _statement._OP1Correcta = false;
                    _statement._OP1EsDescarta = true;
                    _statement._OP2Correcta = false;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3Correcta = false;
                    _statement._OP3EsDescarta = true;
                    _statement._OP4Correcta = true;
                    _statement._OP4EsDescarta = false;
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Shuffles the distractors, then puts the correct text in the chosen slot and fills the
        /// remaining slots in order from the shuffled distractors.
        /// </summary>
        private void SetOptionsTexts() {
            UtilFunctions.ShuffleArray(_incorrectPatterns);

            switch(_correctOptionNum) {
                case 0:
                    _statement._OP1Text = _correctPattern;
                    _statement._OP2Text = _incorrectPatterns[0];
                    _statement._OP3Text = _incorrectPatterns[1];
                    _statement._OP4Text = _incorrectPatterns[2];
                    break;
                case 1:
                    _statement._OP2Text = _correctPattern;
                    _statement._OP1Text = _incorrectPatterns[0];
                    _statement._OP3Text = _incorrectPatterns[1];
                    _statement._OP4Text = _incorrectPatterns[2];
                    break;
                case 2:
                    _statement._OP3Text = _correctPattern;
                    _statement._OP1Text = _incorrectPatterns[0];
                    _statement._OP2Text = _incorrectPatterns[1];
                    _statement._OP4Text = _incorrectPatterns[2];
                    break;
                case 3:
                    _statement._OP4Text = _correctPattern;
                    _statement._OP1Text = _incorrectPatterns[0];
                    _statement._OP2Text = _incorrectPatterns[1];
                    _statement._OP3Text = _incorrectPatterns[2];
                    break;
                default: break;
            }
        }

        /// <summary>
        /// Builds one fraction generator per button, placing the correct pattern in the chosen slot
        /// and the shuffled distractors in the others. Each box's cell height is then sized by how
        /// many fractions it holds.
        /// </summary>
        private void SetOptionRepetitiveFractions() {
            List<FractionSeriesGenerator> fractionGenerators = new List<FractionSeriesGenerator>();
            UtilFunctions.ShuffleArray(_incorrectFractionPatterns);
            switch(_correctOptionNum) {
                case 0:
                    fractionGenerators.Add(CreateFractionSerieOption(0, _correctFractionPattern));
                    fractionGenerators.Add(CreateFractionSerieOption(1, _incorrectFractionPatterns[0]));
                    fractionGenerators.Add(CreateFractionSerieOption(2, _incorrectFractionPatterns[1]));
                    fractionGenerators.Add(CreateFractionSerieOption(3, _incorrectFractionPatterns[2]));
                    break;
                case 1:
                    fractionGenerators.Add(CreateFractionSerieOption(0, _incorrectFractionPatterns[0]));
                    fractionGenerators.Add(CreateFractionSerieOption(1, _correctFractionPattern));
                    fractionGenerators.Add(CreateFractionSerieOption(2, _incorrectFractionPatterns[1]));
                    fractionGenerators.Add(CreateFractionSerieOption(3, _incorrectFractionPatterns[2]));
                    break;
                case 2:
                    fractionGenerators.Add(CreateFractionSerieOption(0, _incorrectFractionPatterns[0]));
                    fractionGenerators.Add(CreateFractionSerieOption(1, _incorrectFractionPatterns[1]));
                    fractionGenerators.Add(CreateFractionSerieOption(2, _correctFractionPattern));
                    fractionGenerators.Add(CreateFractionSerieOption(3, _incorrectFractionPatterns[2]));
                    break;
                case 3:
                    fractionGenerators.Add(CreateFractionSerieOption(0, _incorrectFractionPatterns[0]));
                    fractionGenerators.Add(CreateFractionSerieOption(1, _incorrectFractionPatterns[1]));
                    fractionGenerators.Add(CreateFractionSerieOption(2, _incorrectFractionPatterns[2]));
                    fractionGenerators.Add(CreateFractionSerieOption(3, _correctFractionPattern));
                    break;
                default: break;
            }

            // Boxes with 7 or more fractions get shorter cells than boxes with fewer.
            foreach(FractionSeriesGenerator fractionGenerator in fractionGenerators) {
                if(fractionGenerator.NumFractions < MAX_REPETITIVE_FRACTIONS) {
                    fractionGenerator.SetCellSize(new Vector2(100, 60), 1.0f);
                } else {
                    fractionGenerator.SetCellSize(new Vector2(100, 40), 1.0f);
                }
            }
        }
        
        /// <summary>
        /// Same slot placement as the repetition case, but each box shows a single step fraction in
        /// a fixed 200 by 200 cell.
        /// </summary>
        private void SetOptionIncreasingFractions() {
            List<FractionSeriesGenerator> fractionGenerators = new List<FractionSeriesGenerator>();
            UtilFunctions.ShuffleArray(_incorrectIncreasingFractionPatterns);
            switch(_correctOptionNum) {
                case 0:
                    fractionGenerators.Add(CreateFractionSerieOption(0, _correctIncreasingFractionPattern));
                    fractionGenerators.Add(CreateFractionSerieOption(1, _incorrectIncreasingFractionPatterns[0]));
                    fractionGenerators.Add(CreateFractionSerieOption(2, _incorrectIncreasingFractionPatterns[1]));
                    fractionGenerators.Add(CreateFractionSerieOption(3, _incorrectIncreasingFractionPatterns[2]));
                    break;
                case 1:
                    fractionGenerators.Add(CreateFractionSerieOption(0, _incorrectIncreasingFractionPatterns[0]));
                    fractionGenerators.Add(CreateFractionSerieOption(1, _correctIncreasingFractionPattern));
                    fractionGenerators.Add(CreateFractionSerieOption(2, _incorrectIncreasingFractionPatterns[1]));
                    fractionGenerators.Add(CreateFractionSerieOption(3, _incorrectIncreasingFractionPatterns[2]));
                    break;
                case 2:
                    fractionGenerators.Add(CreateFractionSerieOption(0, _incorrectIncreasingFractionPatterns[0]));
                    fractionGenerators.Add(CreateFractionSerieOption(1, _incorrectIncreasingFractionPatterns[1]));
                    fractionGenerators.Add(CreateFractionSerieOption(2, _correctIncreasingFractionPattern));
                    fractionGenerators.Add(CreateFractionSerieOption(3, _incorrectIncreasingFractionPatterns[2]));
                    break;
                case 3:
                    fractionGenerators.Add(CreateFractionSerieOption(0, _incorrectIncreasingFractionPatterns[0]));
                    fractionGenerators.Add(CreateFractionSerieOption(1, _incorrectIncreasingFractionPatterns[1]));
                    fractionGenerators.Add(CreateFractionSerieOption(2, _incorrectIncreasingFractionPatterns[2]));
                    fractionGenerators.Add(CreateFractionSerieOption(3, _correctIncreasingFractionPattern));
                    break;
                default: break;
            }

            foreach(FractionSeriesGenerator fractionGenerator in fractionGenerators) {
                fractionGenerator.SetCellSize(new Vector2(200, 200), 1.0f);
            }
        }

        /// <summary>
        /// Overload for a whole series, used by the repetition options.
        /// </summary>
        private FractionSeriesGenerator CreateFractionSerieOption(int buttonNumber, FractionSerieData[] fractionSerieDatas) {
            FractionSeriesGenerator fractionSeriesGenerator = GenerateFractionSerieInBoxOption(buttonNumber);
            fractionSeriesGenerator.GenerateFractionSerie(fractionSerieDatas);
            return fractionSeriesGenerator;
        }

        /// <summary>
        /// Overload for one fraction, used by the increasing options.
        /// </summary>
        private FractionSeriesGenerator CreateFractionSerieOption(int buttonNumber, FractionSerieData fractionSerieDatas) {
            FractionSeriesGenerator fractionSeriesGenerator = GenerateFractionSerieInBoxOption(buttonNumber);
            fractionSeriesGenerator.GenerateFraction(fractionSerieDatas);
            return fractionSeriesGenerator;
        }

        /// <summary>
        /// Instantiates the fraction generator prefab through the given button's component. It
        /// records the result so that ResetStatement can destroy it.
        /// </summary>
        private FractionSeriesGenerator GenerateFractionSerieInBoxOption(int buttonNumber) {
            GameObject fractionSeriesGenerator = Dependencies.Resources.ButtonComponents[buttonNumber].InstantiateObject(Dependencies.Resources.FractionSeriesGeneratorPrefab);
            _fractionSeriesObjects.Add(fractionSeriesGenerator);

            return fractionSeriesGenerator.GetComponent<FractionSeriesGenerator>();
        }

        #endregion
        #endregion

        #region Interface Methods
        /// <summary>
        /// Re-enables the buttons and hides and clears the shared fraction generator and the
        /// statement text. It destroys the option and help objects and empties both collections so
        /// the next question starts with none, and calls the base reset last.
        /// </summary>
        public override void ResetStatement() {
            Dependencies.MotorController.AllButtonsActivated();
            
            Dependencies.FractionSeriesGenerator.ClearSerie();
            Dependencies.FractionSeriesGenerator.SetStatus(false);
            Dependencies.Resources.AdditionalStatementText.text = string.Empty;
            foreach(GameObject objectVariableName in _fractionSeriesObjects) {
                Object.Destroy(objectVariableName);
            }
            _fractionSeriesObjects.Clear();
            
            foreach(GameObject helpObject in _helpObjects) {
                Object.Destroy(helpObject);
            }
            _helpObjects.Clear();
            
            base.ResetStatement();
        }


        /// <summary>
        /// The base help runs first. Step 1 shows a help text, and step 2 plays the animation
        /// chosen by the flags set during generation.
        /// </summary>
        public override void Help(string variation, bool calledByHelper) {
            base.Help(variation, calledByHelper);

            // -1 means no result is registered, so a wrong-answer box is removed only when one
            // exists.
            if(Dependencies.MotorController.SelectedResultRegister != -1) {
                Dependencies.MotorController.RemoveWrongBox();
            }
            
            if(Dependencies.MotorController.CurrentStep == 1) {
                Dependencies.MotorController.SetHelpText("S4598", null, UIBaffle.BaffleType.vertical);
            } else if(Dependencies.MotorController.CurrentStep == 2) {
                CreateHelpPopUps();
            }
        }

        /// <summary>
        /// Locks the UI before starting the coroutine. Each of the four animations unlocks it as
        /// its final action. The two flags select the animation, and they are set during
        /// generation.
        /// </summary>
        private void CreateHelpPopUps() {
            Dependencies.MotorController.LockUI();
            if(_isRepetition) {
                if(!_isFraction) {
                    Dependencies.CoroutineHolder.StartCoroutine(RepetitionSeriesHelpAnimation());
                } else {
                    Dependencies.CoroutineHolder.StartCoroutine(RepetitionFractionSeriesHelpAnimation());
                }
            } else {
                if(!_isFraction) {
                    Dependencies.CoroutineHolder.StartCoroutine(IncreasingSeriesHelpAnimation());
                } else {
                    Dependencies.CoroutineHolder.StartCoroutine(IncreasingFractionSeriesHelpAnimation());
                }
            }
        }
        
        /// <summary>
        /// Retypes the statement text character by character. The first occurrence of the rendered
        /// correct pattern is colored green, and the rest of the series is typed with longer pauses
        /// at pattern-sized intervals.
        /// </summary>
        private IEnumerator<YieldInstruction> RepetitionSeriesHelpAnimation() {
            string serieText = Dependencies.Resources.AdditionalStatementText.text;
            Dependencies.Resources.AdditionalStatementText.text = string.Empty;

            int serieLength = serieText.Length;
            // The pattern text plus two more characters is treated as one repeat unit. This length
            // is used for both the colored span and the pause rhythm.
            int correctLength = _correctPattern.Length + 2;
            // Characters before the first occurrence of the pattern are typed uncolored.
            int maxIndex = serieText.IndexOf(_correctPattern);
            
            int index = 0;
            while(index < maxIndex) {
                yield return new WaitForSeconds(HELP_ANIMATION_SPEED_SHORT);
                
                Dependencies.Resources.AdditionalStatementText.text += serieText[index];
                index++;
            }
            
            // Colors the next correctLength characters, starting where the first loop stopped.
            maxIndex += correctLength;
            while(index < maxIndex) {
                yield return new WaitForSeconds(HELP_ANIMATION_SPEED_SHORT);
                
                Dependencies.Resources.AdditionalStatementText.text += UtilFunctions.ColorText(serieText[index].ToString(), _patternColor);
                index++;
            }
            
            yield return new WaitForSeconds(HELP_ANIMATION_SPEED_LONG);
            
            maxIndex = serieLength;
            while(index < maxIndex) {
                // A long pause falls on every index that is a multiple of the unit length. For
                // example, with a unit of 6, the pauses fall at 6, 12 and so on.
                float speed = (index % (correctLength) == 0) ? HELP_ANIMATION_SPEED_LONG : HELP_ANIMATION_SPEED_SHORT;
                yield return new WaitForSeconds(speed);
                
                Dependencies.Resources.AdditionalStatementText.text += serieText[index];
                index++;
            }
            Dependencies.MotorController.UnLockUI();
        }
        
        /// <summary>
        /// Hides every shown fraction and then reveals them. The first pattern-length fractions are
        /// colored, and the rest follow with a longer pause at each multiple of the pattern length.
        /// </summary>
        private IEnumerator<YieldInstruction> RepetitionFractionSeriesHelpAnimation() {
            for(int idx = 0; idx < _numbersShown; idx++) {
                Dependencies.FractionSeriesGenerator.FractionActivation(idx, false);
            }

            // The letter template's length, because fraction repetition never replaces
            // _correctPattern. "ABC" colors 3 fractions, and indices 3 and 6 get long pauses.
            int correctLength = _correctPattern.Length;
            int index = 0;
            while(index < correctLength) {
                yield return new WaitForSeconds(HELP_ANIMATION_SPEED_SHORT);
                
                Dependencies.FractionSeriesGenerator.FractionActivation(index, true);
                Dependencies.FractionSeriesGenerator.ColorFraction(index, _patternColor);
                index++;
            }

            index = correctLength;
            while(index < _numbersShown) {
                float speed = (index % (correctLength) == 0) ? HELP_ANIMATION_SPEED_LONG : HELP_ANIMATION_SPEED_SHORT;
                yield return new WaitForSeconds(speed);
                
                Dependencies.FractionSeriesGenerator.FractionActivation(index, true);
                index++;
            }

            
            Dependencies.MotorController.UnLockUI();
        }

        /// <summary>
        /// Retypes the increasing series after locating the starting value's text. A long pause
        /// falls every correctLength characters, and finally a popup with the colored answer is
        /// placed above the end of the first term.
        /// </summary>
        private IEnumerator<YieldInstruction> IncreasingSeriesHelpAnimation() {
            string serieText = Dependencies.Resources.AdditionalStatementText.text;

            int serieLength = serieText.Length;
            // The starting value's digit count plus two is used as the pause interval. For
            // example, a start of 15 gives a long pause at every index divisible by 4.
            int correctLength = _valueA1.ToString().Length + 2;
            int maxIndex = serieText.IndexOf(_valueA1.ToString());
            Dependencies.Resources.AdditionalStatementText.text = string.Empty;

            int index = 0;
            while(index < maxIndex) {
                yield return new WaitForSeconds(HELP_ANIMATION_SPEED_SHORT);
                
                Dependencies.Resources.AdditionalStatementText.text += serieText[index];
                index++;
            }
            
            // Types everything from the first occurrence of the starting value to the end of the
            // text.
            maxIndex = serieLength;
            while(index < maxIndex) {
                float speed;
                if(index % (correctLength) == 0) {
                    speed = HELP_ANIMATION_SPEED_LONG;
                } else {
                    speed = HELP_ANIMATION_SPEED_SHORT;
                }
                yield return new WaitForSeconds(speed);
                
                Dependencies.Resources.AdditionalStatementText.text += serieText[index];
                index++;
            }
            
            yield return new WaitForSeconds(HELP_ANIMATION_SPEED_LONG);

            // Anchors the popup on the character just before the first separator, which is the
            // last character of the first term.
            Vector3 popUpPosition = Dependencies.Resources.AdditionalStatementText.textInfo.characterInfo[serieText.IndexOf(_helpSeparator) - 1].topLeft;
            GameObject popUpContainer = Object.Instantiate(Dependencies.Resources.PopUpHelpIncreasingContainer, Dependencies.Resources.AdditionalStatementText.transform, false);
            popUpContainer.transform.localPosition = popUpPosition + POPUP_OFFSET;
            popUpContainer.GetComponent<HelperPopUp>().Text.text = UtilFunctions.ColorText(_correctPattern, _patternColor);
            _helpObjects.Add(popUpContainer);
            Dependencies.MotorController.UnLockUI();
        }

        /// <summary>
        /// Reveals the hidden fractions one per 0.3 seconds, then after 0.6 seconds shows a popup
        /// holding a new generator with the correct step colored.
        /// </summary>
        private IEnumerator<YieldInstruction> IncreasingFractionSeriesHelpAnimation() {
            for(int idx = 0; idx < _numbersShown; idx++) {
                Dependencies.FractionSeriesGenerator.FractionActivation(idx, false);
            }
            for(int idx = 0; idx < _numbersShown; idx++) {
                yield return new WaitForSeconds(HELP_ANIMATION_SPEED_LONG);
                Dependencies.FractionSeriesGenerator.FractionActivation(idx, true);
            }
            yield return new WaitForSeconds(0.6f);

            // Parented under the shared fraction generator, keeping its local transform so that
            // the fixed position is relative to that parent.
            GameObject popUpContainer = GameObject.Instantiate(Dependencies.Resources.PopUpHelpIncreasingContainer, new Vector3(300, 590, 0), Quaternion.identity);
            popUpContainer.transform.SetParent(Dependencies.FractionSeriesGenerator.transform, false);
            // Recorded with the option generators so that ResetStatement destroys it along with
            // the popup.
            GameObject fractionSerieGenerator = GameObject.Instantiate(Dependencies.Resources.FractionSeriesGeneratorPrefab);
            _fractionSeriesObjects.Add(fractionSerieGenerator);
            fractionSerieGenerator.transform.SetParent(popUpContainer.transform, false);
            FractionSeriesGenerator fractionSeriesGenerator = fractionSerieGenerator.GetComponent<FractionSeriesGenerator>();
            // Shows the single correct step and colors its only fraction, index 0.
            fractionSeriesGenerator.GenerateFraction(_correctIncreasingFractionPattern);
            fractionSeriesGenerator.ColorFraction(0, _patternColor);
            _helpObjects.Add(popUpContainer);
            Dependencies.MotorController.UnLockUI();
        }

        #endregion
    }
}
