/*
 * Runs two Roman-numeral activities on the A161 panel. Variations below 656 form block 1, where
 * six two-cell goal pairs (goals 0–11) must hold every listed value that can be written from two
 * given letters. Later variations form block 2, where the letter cells from goal 12 onward must
 * spell one random number. Checking and help both read goals by these fixed index ranges. Help is
 * stepped: the first call only checks and locks correct entries, and later calls also hide goal
 * cells that are not needed.
 */
using System;
using System.Collections.Generic;
using Contents.Tools;
using Utils;
using UnityEngine.UI;
using System.Linq;
using Core.UI.Others;
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class A161VariationBlock : M8VariationBlock
    {
        /// <summary>
        /// The boundary between the two blocks, used by IsBlock1.
        /// </summary>
        private const int FIRST_BLOCK2_VARIATION = 656;

        /// <summary>
        /// Block-1 statements for each variation. For each statement the Answers list is the full
        /// set of values the six pairs must hold, so it must not have more than six entries.
        /// </summary>
        private readonly Dictionary<int, List<A161DataVariation1>> _statementsData = new Dictionary<int, List<A161DataVariation1>>()
        {
            [654] = new List<A161DataVariation1>()
            {
                new A161DataVariation1(new [] {'I', 'V'}, new List<int>() {1, 2, 4, 5, 6}),
                new A161DataVariation1(new [] {'I', 'X'}, new List<int>() {1, 2, 9, 10, 11, 20}),
                new A161DataVariation1(new [] {'V', 'X'}, new List<int>() {5, 10, 15, 20}),
                new A161DataVariation1(new [] {'L', 'X'}, new List<int>() {10, 20, 40, 50, 60}),
                new A161DataVariation1(new [] {'V', 'L'}, new List<int>() {5, 50, 55}),
                new A161DataVariation1(new [] {'I', 'L'}, new List<int>() {1, 2, 50, 51}),
            },
            [655] = new List<A161DataVariation1>()
            {
                new A161DataVariation1(new [] {'C', 'X'}, new List<int>() {10, 20, 90, 100, 110, 200}),
                new A161DataVariation1(new [] {'C', 'L'}, new List<int>() {50, 100, 150, 200}),
                new A161DataVariation1(new [] {'I', 'C'}, new List<int>() {1, 2, 100, 101, 200}),
                new A161DataVariation1(new [] {'C', 'D'}, new List<int>() {100, 200, 400, 500, 600}),
                new A161DataVariation1(new [] {'L', 'D'}, new List<int>() {50, 500, 550}),
                new A161DataVariation1(new [] {'V', 'D'}, new List<int>() {5, 500, 505}),
            },
        };

        /// <summary>
        /// Answer ranges for block 2, as [inclusive minimum, exclusive maximum].
        /// </summary>
        private readonly Dictionary<int, int[]> _rangeStatementNumbers = new Dictionary<int, int[]>()
        {
            [FIRST_BLOCK2_VARIATION] = new [] {1, 20},
            [657] = new [] {5, 100},
            [658] = new [] {100, 500},
            [659] = new [] {100, 1000},
        };

        /// <summary>
        /// The number of rows the help table shows for each variation.
        /// </summary>
        private readonly Dictionary<int, int> _helpLines = new Dictionary<int, int>()
        {
            [654] = 4,
            [655] = 6,
            [FIRST_BLOCK2_VARIATION] = 3,
            [657] = 5,
            [658] = 6,
            [659] = 7,
        };

        /// <summary>
        /// The letter order maps a letter to its draggable: in block-2 help the ball index is 2
        /// plus the letter's position here.
        /// </summary>
        private readonly List<char> _draggablesRomanNumber = new List<char>() {'I', 'V', 'X', 'L', 'C', 'D', 'M'};
        
        private const int GOALS_ON_ROW = 3;
        
        private int _statement = -1;
        /// <summary>
        /// Counts help calls on a block-1 statement; the reset sets it back to 0, and cells are
        /// hidden only once it is above 0.
        /// </summary>
        private int _helpStep;

        private A161DataVariation2 _variationData2;
        
        protected override void InitVariation()
        {
            Dependencies.Resources.A161ActivityPanel.gameObject.SetActive(true);
            Dependencies.MotorController.Balls = Balls = Dependencies.Resources.A161ActivityPanel.Draggables;
            Dependencies.MotorController.Goals = Goals = Dependencies.Resources.A161ActivityPanel.Goals;

            // Block 1 can be submitted before every pair is filled, because a statement can have
            // fewer than six answers.
            if (IsBlock1())
            {
                IsAllGoalsFilledToSubmit = false;
            }
            else
            {
                Dependencies.MotorController.ChangeStepComposition(1);
            }
            Dependencies.Resources.A161ActivityPanel.InitGenerators();
        }

        protected override void SetVariation()
        {
            _statement++;
            // Block 1 cycles through its fixed statements; block 2 keeps the index at 0 and builds
            // new random data each time.
            _statement %= IsBlock1() ? _statementsData[VariationId].Count : 1;
            
            if (IsAllGoalsFilledToSubmit == false)
            {
                Dependencies.MotorController.SubmitButton.Unlock();
            }

            SetStatements();

            if (IsBlock1())
            {
                A161DataVariation1 variation = _statementsData[VariationId][_statement];
                Dependencies.Resources.A161ActivityPanel.SetStatementBlock1(variation);
            }
            else
            {
                _variationData2 = new A161DataVariation2(VariationId, _rangeStatementNumbers[VariationId]);
                Dependencies.Resources.A161ActivityPanel.SetStatementBlock2(_variationData2);
            }
        }

        /// <summary>
        /// In block 1, each non-empty pair must be one of the still-unused answers, pass the
        /// repetition check and equal the canonical form from ConvertToRoman. After that, every
        /// answer must be used. In block 2, the letters read in order must equal the answer's Roman
        /// form.
        /// </summary>
        protected override bool IsValidResult()
        {
            if (IsBlock1())
            {
                List<string> totalRomanDraggables = ReadGoalsBlock1();
                // A copy is made so that removing matched answers does not change the stored
                // statement.
                List<int> answer = new List<int>(_statementsData[VariationId][_statement].Answers);
                bool result = true;
                foreach (string roman in totalRomanDraggables)
                {
                    int contains = roman.RomanToDecimal();
                    if (answer.Contains(contains) && CheckRepeatedValuesInRomanNumber(roman) &&
                        roman == contains.ConvertToRoman())
                    {
                        answer.Remove(contains);
                    }
                    else if (contains != 0)
                    {
                        result = false;
                        break;
                    }
                }
                result = result && answer.Count == 0;

                return result;
            }

            return ReadGoalBlock2() == _variationData2.Answer.ConvertToRoman();
        }

        /// <summary>
        /// Frees every goal's draggable, rewinds the help step and hides the help table before the
        /// base reset.
        /// </summary>
        public override void ResetStatement()
        {
            foreach (GoalCase goal in Goals)
            {
                goal.ObjectFilling?.ResetCase();
            }
            _helpStep = 0;
            Dependencies.Resources.A161ActivityPanel._helpTable.gameObject.SetActive(false);
            
            
            base.ResetStatement();
        }

        private void SetStatements()
        {
            string ins = IsBlock1() ? "S4972" : "S4974";
            Dependencies.MotorController.SetStatementText(ins);
        }

        /// <summary>
        /// Help shows the table, locks submit and unlocks every ball before it applies its own
        /// locks to correct entries.
        /// </summary>
        public override void Help(bool calledByHelper)
        {
            base.Help(calledByHelper);
            Dependencies.Resources.A161ActivityPanel._helpTable.gameObject.SetActive(true);
            Dependencies.Resources.A161ActivityPanel._helpTable.SetHelpConfig(_helpLines[VariationId]);
            if (Dependencies.MotorController.SubmitButton.IsLocked == false)
            {
                Dependencies.MotorController.SubmitButton.Lock();
            }
            foreach (DraggCaseText dragg in Balls)
            {
                dragg.IsLocked = false;
            }
            if (IsBlock1())
            {
                List<string> goalValues = ReadGoalsBlock1();
                List<int> correctAnswers = new List<int>(_statementsData[VariationId][_statement].Answers);
                // `i` steps over goal cells two at a time while `l` indexes the matching pair
                // value, so pair `l` is cells 2l and 2l+1.
                for (int i = 0, l = 0; l < goalValues.Count; i += 2, l++)
                {
                    bool containsResult = correctAnswers.Contains(goalValues[l].RomanToDecimal());
                    bool increasing = CheckRepeatedValuesInRomanNumber(goalValues[l]);

                    // Correct pairs are locked in both cells and marked as used. This check leaves
                    // out the canonical-form test that IsValidResult applies.
                    if (containsResult && increasing)
                    {
                        Goals[i].IsGoalLocked = true;
                        if (Goals[i].ObjectFilling)
                        {
                            Goals[i].ObjectFilling.IsLocked = true;
                        }

                        Goals[i + 1].IsGoalLocked = true;
                        if (Goals[i + 1].ObjectFilling)
                        {
                            Goals[i + 1].ObjectFilling.IsLocked = true;
                        }

                        correctAnswers.Remove(goalValues[l].RomanToDecimal());
                    }
                    else if (goalValues[l].RomanToDecimal() != 0)
                    {
                        Goals[i].ObjectFilling?.ResetCase();
                        Goals[i + 1].ObjectFilling?.ResetCase();
                    }
                }

                // Shows the extra help text while any answer is still missing.
                if (correctAnswers.Count > 0)
                {
                    Dependencies.MotorController.SetHelpText("S4973", null, UIBaffle.BaffleType.horizontal);
                }

                if (_helpStep > 0)
                {
                    // The pairs are read again because wrong pairs were just reset above.
                    goalValues = ReadGoalsBlock1();
                    
                    int emptyCell = 0;
                    // Pair rows that no answer needs: with 4 answers, 2 empty pairs get hidden
                    // completely.
                    int emptyGoalOneSignNeed = 6 - _statementsData[VariationId][_statement].Answers.Count;
                    // For each missing one-letter answer, one empty pair is kept with only its
                    // first cell showing.
                    int emptyGoalOneSign = CountAnswersWith1Sign(correctAnswers);
                    int emptiesGoalOneSign = 0;


                    for (int i = 0; i < goalValues.Count; i++)
                    {
                        if (goalValues[i].RomanToDecimal() == 0)
                        {
                            if(emptiesGoalOneSign < emptyGoalOneSign)
                            {
                                Goals[i * 2 + 1].gameObject.SetActive(false);
                                emptiesGoalOneSign++;
                            }
                            else if (emptyCell < emptyGoalOneSignNeed)
                            {
                                Goals[i * 2].gameObject.SetActive(false);
                                Goals[i * 2 + 1].gameObject.SetActive(false);
                                // Maps a pair to the separator beside it: pairs 0..5 use commas 0,
                                // 1, 1, 2, 3, 3.
                                int sum = i < 3 ? 0 : -1;
                                sum += i % 3 == 2 ? -1 : 0;
                                Dependencies.Resources.A161ActivityPanel._commas[i + sum].gameObject.SetActive(false);
                                emptyCell++;
                            }
                        }
                        else if(goalValues[i].Length == 1)
                        {
                            //Hide the unused cell of a one-sign value
                            int n = (bool)Goals[i*2].ObjectFilling == false ? i * 2 : i * 2 + 1;
                            // Hides the cell of the pair that has no filling: the first cell if it
                            // is empty, otherwise the second.
                            Goals[n].gameObject.SetActive(false);
                        }
                    }
                    // Draggables are repositioned after goals have been hidden.
                    Dependencies.Resources.A161ActivityPanel.ActualizeDraggablesPosition();
                }
                else
                {
                    _helpStep++;
                }                   
            }
            else
            {
                //Check other goals
                string goalText = _variationData2.Answer.ConvertToRoman();
                int repeated = 0;
                // Each letter cell from goal 12 onward is compared with the matching letter of the
                // answer. A match is locked, and a mismatch is sent back.
                for (int i = 0; i < Goals.Count - 12; i++)
                {
                    if (Goals[12 + i].gameObject.activeSelf && Goals[12 + i].ObjectFilling)
                    {
                        if (((DraggCaseText)Goals[12 + i].ObjectFilling).Text.text[0] == goalText[i])
                        {
                            Goals[12 + i].ObjectFilling.IsLocked = true;
                            Goals[12 + i].IsGoalLocked = true;
                            repeated++;
                        }
                        else
                        {
                            Goals[12 + i].ObjectFilling.ResetCase();
                        }

                    }
                }
                // Places one more letter only while at least two are still missing. For 14, "XIV",
                // one correct letter leads to another being placed, and two correct letters lead
                // to none.
                if (repeated < goalText.Length - 1)
                {
                    int randomGoal;
                    // This ends because mismatches were just reset and fewer than Length-1 letters
                    // are correct, which leaves at least two answer cells empty.
                    do
                    {
                        randomGoal = UnityEngine.Random.Range(0, goalText.Length);
                    }
                    while (Goals[12 + randomGoal].ObjectFilling);
                    char letter = goalText[randomGoal];

                    int number = 12 + randomGoal;
                    Balls[2 + _draggablesRomanNumber.IndexOf(letter)].SendToGoal(Goals[number]);
                    Goals[number].ObjectFilling.IsLocked = true;
                    Goals[number].IsGoalLocked = true;
                }
            }
        }

        private bool IsBlock1()
        {
            return VariationId < FIRST_BLOCK2_VARIATION;
        }

        /// <summary>
        /// Counts answers whose Roman form has a single letter, such as 5 to "V".
        /// </summary>
        private int CountAnswersWith1Sign(List<int> correctAnswers)
        {
            int result = 0;

            foreach(var answer in correctAnswers)
            {
                if(answer.ConvertToRoman().Length == 1) result++;
            }

            return result;
        }

        /// <summary>
        /// Joins each pair's texts, so an empty cell adds nothing and an empty pair gives "".
        /// </summary>
        private List<string> ReadGoalsBlock1()
        {
            List<string> goalValues = new List<string>();

            for(int i = 0; i < 12; i += 2)
            {
                DraggCase c1 = Goals[i].ObjectFilling;
                DraggCase c2 = Goals[i + 1].ObjectFilling;

                string value = "";
                value += c1 ? ((DraggCaseText)c1).Text.text : "";
                value += c2 ? ((DraggCaseText)c2).Text.text : "";
                goalValues.Add(value);
            }

            return goalValues;
        }

        /// <summary>
        /// Empty cells are skipped, so gaps between letters close up in the string that is read.
        /// </summary>
        private string ReadGoalBlock2()
        {
            string value = "";
            for (int i = 12; i < Goals.Count; i++)
            {
                if (Goals[i].ObjectFilling != null)
                {
                    value += ((DraggCaseText) Goals[i].ObjectFilling).Text.text;
                }
            }
            return value;
        }

        /// <summary>
        /// Rejects empty strings, any letter repeated four times in a row, and any repeat of V, L
        /// or D. "XXX" passes while "XXXX" and "VV" fail.
        /// </summary>
        private bool CheckRepeatedValuesInRomanNumber(string roman)
        {
            if (roman.Length < 1) return false;
            char previous = roman[0];
            int repeated = 0;
            bool result = true;

            List<char> bannedConsecutive = new List<char>() {'V', 'L', 'D'};
            
            for (int i = 1; i < roman.Length; i++)
            {
                if (previous == roman[i])
                    repeated++;
                else
                    repeated = 0;
                
                if (repeated >= 3 ||
                    (bannedConsecutive.Contains(previous) && repeated >= 1))
                {
                    result = false;
                    break;
                }
                
                previous = roman[i];
            }

            return result;
        }
    }
}
