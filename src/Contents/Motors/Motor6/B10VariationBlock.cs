/*
 * Builds one of two Motor6 exercises in which the player picks the lantern buttons that describe a
 * number serie, and plays help animations for them. GenerateVariation stores a fresh variation and
 * series generator in fields. Variation591Logic (repeating two values) or Variation592Logic
 * (arithmetic progressions) then produces correct and incorrect option texts, which
 * SetPatternTexts shuffles onto the buttons and marks. The help path reads _variation,
 * _correctSerie, _valueA and _numberSeriesGenerator, so it depends on GenerateVariation having run
 * first. Help chooses which lanterns get a pop-up, and each pop-up types an extended serie
 * character by character, coloring the span that matches _correctSerie.
 */
using Core.TranslationModule.Components;
using Core.UI.Others;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor6
{
    [HelpURL("https://docs.google.com/document/d/DOCUMENT_ID")]
    public class B10VariationBlock : M6VariationBlock
    {
        /// <summary>
        /// Joins the terms inside option texts, and is also used to split them apart again in the
        /// repetition help.
        /// </summary>
        private const string SEPARATOR = ", ";
        /// <summary>
        /// Prefixes step options such as "+ 3". CreatePopUpHelp looks for it to pick the
        /// increasing-serie animation, and IncreasingSeriesHelpAnimation splits on it to parse the
        /// step.
        /// </summary>
        private const string POSITIVE = "+ ";
        private const float HELP_ANIMATION_SPEED_SHORT = .1f;
        private const float HELP_ANIMATION_SPEED_LONG = .35f;
        /// <summary>
        /// Number of terms the help pop-up writes out, either by cycling a repetition or by
        /// extending a progression.
        /// </summary>
        private const int MAX_NUMBERS = 7;

        private Motor6Controller.Motor6Variation _variation;
        private Contents.Motors.Commons.Series.NumberSeriesGenerator _numberSeriesGenerator;
        /// <summary>
        /// Color for help characters inside the matched correct serie. _incorrectPatternColor is
        /// used for every other character.
        /// </summary>
        private Color _patternColor = new Color(99 / (float)255, 155 / (float)255, 255 / (float)255, 1);
        private Color _incorrectPatternColor = new Color(175 / (float)255, 0, 0, 1);
        /// <summary>
        /// Set by each variation logic. The help animations search their generated text for it to
        /// find the span to highlight.
        /// </summary>
        private string _correctSerie;
        private int _variationId;
        /// <summary>
        /// Start value of the 592 progression, kept so IncreasingSeriesHelpAnimation can rebuild
        /// the serie.
        /// </summary>
        private int _valueA;

        /// <summary>
        /// Returns true for a step that must be rejected: 7, 9, or any step larger than the start.
        /// For example, valueA = 5 rejects 6 to 10 and accepts 1 to 5. With valueA = 1 only step 1
        /// passes, and step 1 always passes, so the caller's retry loop always ends.
        /// </summary>
        private bool ValueAdCondition(int valueA, int valueD)
        {
            switch (valueD)
            {
                case 7:
                case 9:
                    return true;
            }
            return valueD > valueA;
        }

        /// <summary>
        /// Inclusive bounds check on a character index. A start of -1 means IndexOf did not find
        /// the correct serie, so no character counts as correct.
        /// </summary>
        private bool CorrectText(int i, int start, int end)
        {
            return start != -1 && i >= start && i <= end;
        }

        /// <summary>
        /// Any id other than 592 falls back to the 591 logic. A new variation and generator are
        /// created on every call, so nothing carries over from a previous variation.
        /// </summary>
        protected override Motor6Controller.Motor6Variation GenerateVariation(int variationId)
        {
            _variation = new Motor6Controller.Motor6Variation();
            _numberSeriesGenerator = new Contents.Motors.Commons.Series.NumberSeriesGenerator();
            _variationId = variationId;
            switch (variationId)
            {
                case 591:
                default:
                    Variation591Logic();
                    break;
                case 592:
                    Variation592Logic();
                    break;
            }
            return _variation;
        }

        private void Variation591Logic()
        {
            string prhase;
            string locutionId;
            int[] randomValues = new int[2];
            // Two distinct values from 0 to 10 stand in for A and B in the letter patterns.
            randomValues[0] = UnityEngine.Random.Range(0, 11);
            do
            {
                randomValues[1] = UnityEngine.Random.Range(0, 11);
            } while (randomValues[1] == randomValues[0]);

            string[] correctPatterns;
            string[] incorrectPatterns;

            // Picks one of three phrases. Each phrase comes with four correct and four incorrect
            // letter patterns, giving eight buttons.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    prhase = "ABAB";
                    locutionId = "C282";
                    correctPatterns = new string[4] { "AB", "BA", "ABAB", "ABABA" };
                    incorrectPatterns = new string[4] { "ABA", "AAB", "BBA", "AABB" };
                    break;
                case 1:
                    prhase = "ABBA";
                    locutionId = "C282";
                    correctPatterns = new string[4] { "ABB", "BBAA", "AABB", "BBA" };
                    incorrectPatterns = new string[4] { "AB", "ABA", "AAB", "BA" };
                    break;
                default:
                    prhase = "AABAA";
                    locutionId = "C283";
                    correctPatterns = new string[4] { "AAB", "AABAA", "ABA", "AABA" };
                    incorrectPatterns = new string[4] { "AB", "ABAB", "AABB", "BA" };
                    break;
            }

            // The same two values replace A and B in the statement, the correct serie and every
            // option. This lets button texts be compared with _correctSerie as plain strings.
            int[] statementNumbers = _numberSeriesGenerator.GenerateNumericSerie(randomValues, prhase);
            _correctSerie = _numberSeriesGenerator.GenerateRepetitionSerie(randomValues, prhase);
            correctPatterns = _numberSeriesGenerator.GenerateRepetitionSerie(randomValues, correctPatterns);
            incorrectPatterns = _numberSeriesGenerator.GenerateRepetitionSerie(randomValues, incorrectPatterns);
            SetPatternTexts(correctPatterns, incorrectPatterns, statementNumbers, locutionId);
        }

        private void Variation592Logic()
        {
            // Draws a start of 1–20 and a step of 1–10. The loop redraws the step while
            // ValueAdCondition is true, so the step never exceeds the start and is never 7 or 9.
            // Example: start 5 and step 3 give 5, 8, 11, plus 14 in the four-term case.
            _valueA = UnityEngine.Random.Range(1, 21);
            int valueD;
            do
            {
                valueD = UnityEngine.Random.Range(1, 11);
            } while (ValueAdCondition(_valueA, valueD));

            string[] correctPatterns;
            string[] incorrectPatterns;

            string locutionId;
            int[] statementNumbers;
            string prhase;
            // Half the time this builds a three-term serie with three correct and three incorrect
            // options. Otherwise it builds a four-term serie with two correct and four incorrect
            // options, so both branches give six buttons. In the three-term branch one correct
            // option runs the serie back down, for example 5, 8, 11, 8, 5. Wrong step options use
            // double the step or the step plus one.
            if (UnityEngine.Random.value > .5f)
            {
                locutionId = "C281";
                statementNumbers = new int[3] { _valueA, _valueA + valueD, _valueA + 2 * valueD };
                prhase = "ABC";
                correctPatterns = new string[3] { POSITIVE + valueD, _numberSeriesGenerator.NumberToStringPattern(new int[3] { _valueA, _valueA + valueD, _valueA + 2 * valueD }), _numberSeriesGenerator.NumberToStringPattern(new int[5] { _valueA, _valueA + valueD, _valueA + 2 * valueD, _valueA + valueD, _valueA }) };
                incorrectPatterns = new string[3] { POSITIVE + (valueD * 2), _numberSeriesGenerator.NumberToStringPattern(new int[2] { _valueA, _valueA + valueD }), POSITIVE + (valueD + 1) };
            }
            else
            {
                locutionId = "C282";
                statementNumbers = new int[4] { _valueA, _valueA + valueD, _valueA + 2 * valueD, _valueA + 3 * valueD };
                prhase = "ABCD";
                correctPatterns = new string[2] { POSITIVE + valueD, _numberSeriesGenerator.NumberToStringPattern(new int[4] { _valueA, _valueA + valueD, _valueA + 2 * valueD, _valueA + 3 * valueD }) };
                incorrectPatterns = new string[4] { POSITIVE + (valueD * 2), _numberSeriesGenerator.NumberToStringPattern(new int[2] { _valueA, _valueA + valueD }), _numberSeriesGenerator.NumberToStringPattern(new int[3] { _valueA, _valueA + valueD, _valueA + 2 * valueD }), POSITIVE + (valueD + 1) };
            }

            // Here _correctSerie is built from the actual statement numbers rather than from two
            // letter values.
            _correctSerie = _numberSeriesGenerator.GenerateRepetitionSerie(statementNumbers, prhase);
            SetPatternTexts(correctPatterns, incorrectPatterns, statementNumbers, locutionId);
        }

        /// <summary>
        /// The order matters. CreateVariation creates buttons for the option count, SetButtonTexts
        /// writes the shuffled texts at size 40, and only then can SetCorrectPatterns match the
        /// button texts.
        /// </summary>
        private void SetPatternTexts(string[] correctPatterns, string[] incorrectPatterns, int[] statementNumbers, string locutionId)
        {
            List<string> patterns = MergePatterns(correctPatterns, incorrectPatterns);

            string[] statement = CreateLocutionStatement(statementNumbers);
            Dependencies.MotorController.CreateVariation(_variation, patterns.Count, locutionId, statement);
            Dependencies.MotorController.SetButtonTexts(patterns.ToArray(), 40);
            SetCorrectPatterns(correctPatterns);
        }

        /// <summary>
        /// Adds the correct options first and the incorrect ones after, then shuffles the list in
        /// place so a button's position says nothing about the answer.
        /// </summary>
        private List<string> MergePatterns(string[] correctPatterns, string[] incorrectPatterns)
        {
            List<string> patterns = new List<string>(correctPatterns);
            patterns.AddRange(incorrectPatterns);
            Utils.UtilFunctions.ShuffleList(patterns);
            return patterns;
        }

        /// <summary>
        /// Converts each statement number into its translation id for the spoken statement.
        /// </summary>
        private string[] CreateLocutionStatement(int[] statementNumbers)
        {
            string[] statement = new string[statementNumbers.Length];

            for (int i = 0; i < statement.Length; i++)
            {
                statement[i] = TextTranslator.ValueToId(statementNumbers[i]);
            }
            return statement;
        }

        /// <summary>
        /// Marks a button correct when its text exactly equals any correct option. A wrong option
        /// with the same text as a correct one would therefore also be marked correct.
        /// </summary>
        private void SetCorrectPatterns(string[] correctPatterns)
        {
            HashSet<string> correctPatternsSet = new HashSet<string>(correctPatterns);

            foreach (var lantern in _variation._buttons)
            {
                lantern._correct = correctPatternsSet.Contains(lantern._textMesh.text.ToString());
            }
        }

        /// <summary>
        /// In step 1, the help shows one random lantern if nothing is pressed, otherwise every
        /// pressed lantern. In step 2, every lantern gets a pop-up. Other steps run only the base
        /// help.
        /// </summary>
        public override void Help(int variationId, bool calledByHelper)
        {
            if (Dependencies.MotorController.CurrentStep == 1)
            {
                Dependencies.MotorController.SetHelpText("S4597", null, UIBaffle.BaffleType.vertical);
                if (!CheckIfPlayerSelectedAnyOption())
                {

                    GeneratedRandomSerieHelp();
                }
                else
                {
                    GeneratedSerieHelpCorrected();
                }
            }
            else if (Dependencies.MotorController.CurrentStep == 2)
            {
                GeneratedSerieHelpForAll();
            }

            base.Help(variationId, calledByHelper);
        }

        private void GeneratedSerieHelpCorrected()
        {
            foreach (JapaneseLantern lantar in _variation._buttons)
            {
                if (lantar._pressed)
                {
                    CreatePopUpHelp(lantar);
                }
            }
        }
        private void GeneratedRandomSerieHelp()
        {
            // Range's integer upper bound is exclusive, so the index always fits the button array.
            int index = UnityEngine.Random.Range(0, _variation._buttons.Length);
            CreatePopUpHelp(_variation._buttons[index]);
        }

        private void GeneratedSerieHelpForAll()
        {
            foreach (JapaneseLantern lantar in _variation._buttons)
            {
                CreatePopUpHelp(lantar);
            }
        }

        /// <summary>
        /// Instantiate places the pop-up at (100, -40, 0). SetParent with worldPositionStays false
        /// keeps those values as the local position, so the pop-up sits at that offset from its
        /// lantern. Variation 591 always uses the repetition animation. Variation 592 uses the
        /// increasing animation for "+ n" options and the repetition animation for listed series.
        /// The coroutines run on CoroutineHolder.
        /// </summary>
        private void CreatePopUpHelp(JapaneseLantern lantern)
        {
            GameObject go = GameObject.Instantiate(Dependencies.Resources.PopUpContainerPrefab, new Vector3(100, -40, 0), Quaternion.identity);
            go.transform.SetParent(lantern.transform, false);

            Motors.Commons.Helpers.HelperPopUp repetitionSerieHelp = go.GetComponent<Motors.Commons.Helpers.HelperPopUp>();
            if (_variationId == 591)
            {
                Dependencies.CoroutineHolder.StartCoroutine(RepetitionSeriesHelpAnimation(lantern._textMesh, repetitionSerieHelp));
            }
            else if (_variationId == 592)
            {
                if (lantern._textMesh.text.Contains(POSITIVE))
                {
                    Dependencies.CoroutineHolder.StartCoroutine(IncreasingSeriesHelpAnimation(lantern._textMesh, repetitionSerieHelp));
                }
                else
                {
                    Dependencies.CoroutineHolder.StartCoroutine(RepetitionSeriesHelpAnimation(lantern._textMesh, repetitionSerieHelp));
                }
            }
        }

        private IEnumerator RepetitionSeriesHelpAnimation(TextMeshProUGUI textMesh, Motors.Commons.Helpers.HelperPopUp repetitionSerieHelp)
        {
            // textLength is the whole option text length, not the number of terms. Characters
            // whose index is a multiple of it get the longer pause.
            string[] texts = textMesh.text.Split(new string[] { SEPARATOR }, StringSplitOptions.None);
            int textLength = textMesh.text.Length;

            // Cycles the option's terms up to seven. For example, "3, 5" becomes "3, 5, 3, 5, 3,
            // 5, 3, " with a trailing separator.
            string helpText = GetExtendedText(texts, MAX_NUMBERS);
            int startCorrectIndex = helpText.IndexOf(_correctSerie);
            int endCorrectIndex = startCorrectIndex + _correctSerie.Length;

            int characterCount = helpText.Length;
            // Each iteration waits first and then appends one colored character, so the pop-up
            // text grows one character at a time.
            for (int i = 0; i < characterCount; i++)
            {
                float animationSpeed = i % textLength == 0 ? HELP_ANIMATION_SPEED_LONG : HELP_ANIMATION_SPEED_SHORT;
                yield return new WaitForSeconds(animationSpeed);

                Color patternColor = CorrectText(i, startCorrectIndex, endCorrectIndex) ? _patternColor : _incorrectPatternColor;
                repetitionSerieHelp.Text.text += Utils.UtilFunctions.ColorText(helpText[i].ToString(), patternColor);
            }
        }

        /// <summary>
        /// The modulo wraps the index, so terms are repeated from the start until range entries are
        /// written. Split always returns at least one element, so the divisor is never zero here.
        /// </summary>
        private string GetExtendedText(string[] texts, int range)
        {
            int totalLength = texts.Length;
            string result = string.Empty;

            int startOverIndex = 0;
            for (int i = 0; i < range; i++)
            {
                startOverIndex = startOverIndex % totalLength;
                result += texts[startOverIndex];
                result += SEPARATOR;
                startOverIndex++;
            }
            return result;
        }

        private IEnumerator IncreasingSeriesHelpAnimation(TextMeshProUGUI textMesh, Motors.Commons.Helpers.HelperPopUp repetitionSerieHelp)
        {
            // Parses the step after "+ ", so "+ 3" gives 3. The serie starts two steps before
            // _valueA: for example, _valueA = 5 with "+ 3" starts at -1.
            int valueD = int.Parse(textMesh.text.Split(new string[] { POSITIVE }, StringSplitOptions.None)[1]);
            string helpText = _numberSeriesGenerator.GenerateIncreasingSerie(valueD, MAX_NUMBERS, _valueA - valueD * 2, SEPARATOR);
            int startCorrectIndex = helpText.IndexOf(_correctSerie);
            int endCorrectIndex = startCorrectIndex + _correctSerie.Length;

            int characterCount = helpText.Length;
            for (int i = 0; i < characterCount; i++)
            {
                // Every character uses the short delay here, unlike the repetition animation.
                yield return new WaitForSeconds(HELP_ANIMATION_SPEED_SHORT);

                Color patternColor = CorrectText(i, startCorrectIndex, endCorrectIndex) ? _patternColor : _incorrectPatternColor;
                repetitionSerieHelp.Text.text += Utils.UtilFunctions.ColorText(helpText[i].ToString(), patternColor);
            }
        }

        /// <summary>
        /// Returns true at the first pressed lantern. Help uses the result to choose between a
        /// random lantern and the pressed ones.
        /// </summary>
        public bool CheckIfPlayerSelectedAnyOption()
        {
            foreach (JapaneseLantern lantar in _variation._buttons)
            {
                if (lantar._pressed)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
