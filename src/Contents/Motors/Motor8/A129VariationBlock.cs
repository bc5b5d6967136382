/*
 * Runs a two-number arithmetic activity in which digit balls are dragged into goal slots that form
 * a first and a second number of up to three digits each. SetVariation advances a statement
 * counter, builds the data object for the variation and hands it to the activity panel and the
 * statement text. IsValidResult reads the goals back into numbers and checks them against that
 * data, with a separate rule for each variation id. A call to IsValidResult sets a flag so that
 * the next Help also clears wrongly placed balls. Help locks the submit button while it works and
 * reopens it only once every active goal is filled. The block and the motor controller share the
 * panel's Balls and Goals lists.
 */
using System.Collections.Generic;
using Contents.Motors.Motor8;
using Contents.Tools;
using Core;
using Core.UI.Others;
using TMPro;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor8
{
    public class A129VariationBlock : M8VariationBlock
    {
        /// <summary>
        /// Goal indexes per number: row 0 holds the first number's goals (0, 1, 4) and row 1 the
        /// second number's (2, 3, 5). Column 0 is the leading digit, column 1 the next digit, and
        /// column 2 an optional trailing digit that ReadGoalNumber appends when it is filled.
        /// </summary>
        private readonly int[,] GOALS_LIST_ORDER = new int[2, 3] {{0, 1, 4}, {2, 3, 5}};
        /// <summary>
        /// Statements cycle through this many values, and each data constructor receives the
        /// current one as _statement.
        /// </summary>
        private int NUMBER_STATEMENTS = 4;

        private A129DataVariation _data;
        /// <summary>
        /// Starts at -1 so that the first SetVariation increments it to 0.
        /// </summary>
        private int _statement = -1;
        /// <summary>
        /// Set by IsValidResult so that a Help following a submit also calls ResetWrongBalls; Help
        /// and SetVariation clear it.
        /// </summary>
        private bool _isHelpCalledBySubmit = false;

        /// <summary>
        /// Activates the panel and points both this block and the motor controller at the panel's
        /// draggables and goals, so moves made through either reference act on the same objects.
        /// </summary>
        protected override void InitVariation()
        {
            Dependencies.Resources.A129ActivityPanel.gameObject.SetActive(true);
            Dependencies.MotorController.Balls =
                Balls = Dependencies.Resources.A129ActivityPanel.Draggables;
            Dependencies.MotorController.Goals =
                Goals = Dependencies.Resources.A129ActivityPanel.Goals;
            Dependencies.MotorController.ChangeStepComposition(1);
        }

        protected override void SetVariation()
        {
            // Wraps within 0..3: starting from -1, successive calls give 0, 1, 2, 3, then 0 again.
            _statement++;
            _statement %= NUMBER_STATEMENTS;
            _isHelpCalledBySubmit = false;

            // Variations 602 and 603 share one data type, and every data object is built from the
            // current statement index.
            switch (VariationId)
            {
                case 602:
                case 603:
                    _data = new A129DataVariation1(_statement);
                    break;
                case 604:
                    _data = new A129DataVariation2(_statement);
                    break;
                case 607:
                    _data = new A129DataVariation3(_statement);
                    break;
                case 610:
                    _data = new A129DataVariation4(_statement);
                    break;
                case 613:
                    _data = new A129DataVariation5(_statement);
                    break;
            }

            // The distribution is set before the statement text, and both read the freshly built
            // _data.
            Dependencies.Resources.A129ActivityPanel.SetDistribution(VariationId, _data);
            SetStatementText();
        }

        protected override bool IsValidResult()
        {
            // Marks that the next Help comes from a submit rather than from the helper.
            _isHelpCalledBySubmit = true;
            switch (VariationId)
            {
                case 602:
                case 603:
                {
                    // Parity check: the second number's sign is +1 for sums and -1 otherwise, and
                    // the evenness of the result must match IsPair. Example: 23 and 14 as a sum
                    // give 37, and 37 % 2 is 1, so the answer is valid only when IsPair is false.
                    // A negative odd result gives a C# remainder of -1, which also counts as odd.
                    return (ReadGoalNumber(true) +
                            ReadGoalNumber(false) * (_data.IsSum ? 1 : -1)) % 2 == 0 ==
                           ((A129DataVariation1) _data).IsPair;
                }
                case 604:
                    // The result must match exactly. Example: 45 and 12 with IsSum false give 45 -
                    // 12 = 33, which must equal Answer.
                    return (ReadGoalNumber(true) + ReadGoalNumber(false) * (_data.IsSum ? 1 : -1)) ==
                           _data.Answer;
                case 607:
                {
                    if (_data.IsSum)
                    {
                        // The check ignores order: the two leading-digit goals must each hold one
                        // of the first two draggable values, and the two second-digit goals one of
                        // the third and fourth values.
                        List<int> tensNumbers = _data.Draggables.GetRange(0, 2);
                        bool correctTens = tensNumbers.Contains(ReadGoal(GOALS_LIST_ORDER[0, 0])) &&
                                           tensNumbers.Contains(ReadGoal(GOALS_LIST_ORDER[1, 0]));
                        List<int> unitsNumbers = _data.Draggables.GetRange(2, 2);
                        bool correctUnits =
                            unitsNumbers.Contains(ReadGoal(GOALS_LIST_ORDER[0, 1])) &&
                            unitsNumbers.Contains(ReadGoal(GOALS_LIST_ORDER[1, 1]));

                        return correctTens && correctUnits;
                    }
                    else
                    {
                        if (((A129DataVariation3) _data).IsBiggest)
                        {
                            // The first number must be the first two draggables read in order, and
                            // the second number the last two read backwards. Example: draggables
                            // 9, 7, 3, 1 require 97 and 13.
                            int count = _data.Draggables.Count;
                            int validA = _data.Draggables[0] * 10 + _data.Draggables[1];
                            int validB = _data.Draggables[count - 1] * 10 +
                                         _data.Draggables[count - 2];
                            return (validA == ReadGoalNumber(true)) && (validB == ReadGoalNumber(false));
                        }
                        else
                        {
                            // Works on a copy so that the leading digits the user chose can be
                            // removed without changing _data.
                            List<int> draggableICopy = new List<int>(_data.Draggables);
                            List<int> possiblePairs =
                                ((A129DataVariation3) _data).PossibleTensPairs();
                            // Each leading digit must belong to the set that possiblePairs returns
                            // for its position, with false for the first number and true for the
                            // second.
                            bool possibleTenFirst =
                                ((A129DataVariation3) _data).possiblePairs(possiblePairs, false)
                                .Contains(ReadGoal(GOALS_LIST_ORDER[0, 0]));
                            bool possibleTenSecond =
                                ((A129DataVariation3) _data).possiblePairs(possiblePairs, true)
                                .Contains(ReadGoal(GOALS_LIST_ORDER[1, 0]));
                            // List.Remove drops only the first occurrence of a value. Once both
                            // leading digits are removed, the first number's second digit must
                            // equal the first remaining value and the second number's second digit
                            // the last remaining value.
                            draggableICopy.Remove(ReadGoal(GOALS_LIST_ORDER[0, 0]));
                            draggableICopy.Remove(ReadGoal(GOALS_LIST_ORDER[1, 0]));
                            bool validFirst = ReadGoal(GOALS_LIST_ORDER[0, 1]) == draggableICopy[0];
                            bool validLast = ReadGoal(GOALS_LIST_ORDER[1, 1]) ==
                                             draggableICopy[draggableICopy.Count - 1];
                            return possibleTenFirst && possibleTenSecond && validFirst && validLast;
                        }
                    }
                }
                case 610:
                {
                    // The second number gets sign +1 for sums and -1 otherwise.
                    int result = ReadGoalNumber(true) +
                                 (_data.IsSum ? 1 : -1) * ReadGoalNumber(false);
                    // Because && binds looser than ==, this reads as: the result is not negative,
                    // and (result > Answer) equals IsBigger. Example: 30 - 12 = 18 with Answer 20
                    // and IsBigger false is valid.
                    return (result >= 0) && (result > _data.Answer) ==
                           ((A129DataVariation4) _data).IsBigger;
                }
                case 613:
                {
                    int result = ReadGoalNumber(true) +
                                 (_data.IsSum ? 1 : -1) * ReadGoalNumber(false);
                    A129DataVariation5 typeData = (A129DataVariation5) _data;
                    // Both bounds are exclusive: with LowNumber 40 and HighNumber 50, only 41 to
                    // 49 pass.
                    return result > typeData.LowNumber && result < typeData.HighNumber;
                }
                default:
                    // An unlisted variation id is logged and always fails.
                    Debug.LogError("IsValidResult not implemented for the variation:" + VariationId);
                    return false;
            }
        }

        /// <summary>
        /// Picks the translation key from the variation and its data flags. For 604 and 610 it
        /// passes Answer as a text parameter, and for 613 both bounds, each formatted by
        /// UtilFunctions.NumberToString.
        /// </summary>
        private void SetStatementText()
        {
            switch (VariationId)
            {
                case 602:
                case 603:
                    if (_data.IsSum)
                    {
                        if (((A129DataVariation1) _data).IsPair)
                            Dependencies.MotorController.SetStatementText("C418");
                        else
                            Dependencies.MotorController.SetStatementText("C419");
                    }
                    else
                    {
                        if (((A129DataVariation1) _data).IsPair)
                            Dependencies.MotorController.SetStatementText("C420");
                        else
                            Dependencies.MotorController.SetStatementText("C421");
                    }

                    break;
                case 604:
                {
                    string answer = UtilFunctions.NumberToString(_data.Answer);
                    if (_data.IsSum)
                        Dependencies.MotorController.SetStatementText("C422", new[] {answer});
                    else
                        Dependencies.MotorController.SetStatementText("C423", new[] {answer});
                    break;
                }
                case 607:
                {
                    if (_data.IsSum)
                    {
                        if (((A129DataVariation3) _data).IsBiggest)
                            Dependencies.MotorController.SetStatementText("C424");
                        else
                            Dependencies.MotorController.SetStatementText("C425");
                    }
                    else
                    {
                        if (((A129DataVariation3) _data).IsBiggest)
                            Dependencies.MotorController.SetStatementText("C426");
                        else
                            Dependencies.MotorController.SetStatementText("C427");
                    }

                    break;
                }
                case 610:
                {
                    string answer = UtilFunctions.NumberToString(_data.Answer);
                    if (_data.IsSum)
                    {
                        if (((A129DataVariation4) _data).IsBigger)
                            Dependencies.MotorController.SetStatementText("C428", new[] {answer});
                        else
                            Dependencies.MotorController.SetStatementText("C429", new[] {answer});
                    }
                    else
                    {
                        if (((A129DataVariation4) _data).IsBigger)
                            Dependencies.MotorController.SetStatementText("C430", new[] {answer});
                        else
                            Dependencies.MotorController.SetStatementText("C431", new[] {answer});
                    }

                    break;
                }
                case 613:
                {
                    string low = UtilFunctions.NumberToString(((A129DataVariation5) _data).LowNumber);
                    string high =
                        UtilFunctions.NumberToString(((A129DataVariation5) _data).HighNumber);
                    if (_data.IsSum)
                        Dependencies.MotorController.SetStatementText("C432",
                            new[] {low, high});
                    else
                        Dependencies.MotorController.SetStatementText("C433",
                            new[] {low, high});
                    break;
                }
            }
        }

        /// <summary>
        /// Locks submit while help changes the board; the check at the end reopens it only if every
        /// active goal ends up filled. Each variation then shows a hint, places balls, or does
        /// both.
        /// </summary>
        public override void Help(bool calledByHelper)
        {
            if (!Dependencies.MotorController.SubmitButton.IsLocked)
                Dependencies.MotorController.SubmitButton.Lock();

            switch (VariationId)
            {
                case 602:
                case 603:
                {
                    if (((A129DataVariation1) _data).IsPair)
                        Dependencies.MotorController.SetHelpText("S5530", null,
                            UIBaffle.BaffleType.horizontal);
                    else
                        Dependencies.MotorController.SetHelpText("S5531", null,
                            UIBaffle.BaffleType.horizontal);
                    // Wrong balls are cleared only when this help follows a submit.
                    if (_isHelpCalledBySubmit)
                        ResetWrongBalls();
                    break;
                }
                case 604:
                {
                    // Target values for the two second-digit goals: the second draggable value for
                    // the first number and the fourth for the second.
                    List<int> draggablesCopy = new List<int> {_data.Draggables[1], _data.Draggables[3]};
                    int correct = 0;
                    List<int> alreadyFilled = new List<int>();

                    // Checks each number's second-digit goal (indexes 1 and 3). A correct ball in
                    // an unlocked goal gets that goal as its PredefinedGoalCase before
                    // FixCorrectBalls runs. Sums accept either target value in either goal, while
                    // other cases need the value for the same row.
                    for (int i = 0; i < 2; i++)
                    {
                        int index = GOALS_LIST_ORDER[i, 1];
                        if (Goals[index].ObjectFilling != null && !Goals[index].IsGoalLocked)
                        {
                            if (draggablesCopy.Contains(ReadGoal(index)) &&
                                (_data.IsSum || (draggablesCopy[i] == ReadGoal(index))))
                            {
                                Goals[index].ObjectFilling.PredefinedGoalCase = Goals[index];
                                correct++;
                            }
                        }

                        // Goals locked by an earlier help are recorded so that no new ball is
                        // placed on them.
                        if (Goals[index].IsGoalLocked)
                            alreadyFilled.Add(i);
                    }

                    FixCorrectBalls();
                    ResetWrongBalls();

                    // When no correct ball was found, the first row whose goal is not locked gets
                    // a ball. For sums that is any free ball showing a target value, and otherwise
                    // the row's exact value. Example: with row 0 locked, missingIndex becomes 1
                    // and goal 3 is filled.
                    if (correct == 0 && alreadyFilled.Count < 2)
                    {
                        int missingIndex = 0;
                        while (alreadyFilled.Contains(missingIndex)) missingIndex++;

                        int goalIndex = GOALS_LIST_ORDER[missingIndex, 1];
                        int draggableIndex;
                        if (_data.IsSum)
                            draggableIndex = SearchFirstDraggableWithNumber(draggablesCopy);
                        else
                            draggableIndex =
                                SearchDraggableWithNumber(draggablesCopy[missingIndex]);
                        // Ball and goal are locked after the move so that later resets and helps
                        // leave them in place.
                        Balls[draggableIndex].PredefinedGoalCase = Goals[goalIndex];
                        Balls[draggableIndex].SendToGoal(Goals[goalIndex]);
                        Goals[goalIndex].IsGoalLocked = true;
                        Balls[draggableIndex].IsLocked = true;
                    }

                    break;
                }
                case 607:
                {
                    if (_data.IsSum)
                    {
                        if (((A129DataVariation3) _data).IsBiggest)
                            Dependencies.MotorController.SetHelpText("C438", null,
                                UIBaffle.BaffleType.vertical);
                        else
                            Dependencies.MotorController.SetHelpText("C439", null,
                                UIBaffle.BaffleType.vertical);
                    }
                    else
                    {
                        if (((A129DataVariation3) _data).IsBiggest)
                            Dependencies.MotorController.SetHelpText("C440", null,
                                UIBaffle.BaffleType.vertical);
                        else
                            Dependencies.MotorController.SetHelpText("C441", null,
                                UIBaffle.BaffleType.vertical);
                    }

                    if (_isHelpCalledBySubmit)
                        ResetWrongBalls();

                    break;
                }
                case 610:
                case 613:
                {
                    Dependencies.MotorController.SetHelpText("S5532", null,
                        UIBaffle.BaffleType.horizontal);
                    // Highlights both numbers' leading-digit goals (0 and 2), passing 5 to
                    // HighlightGoal.
                    Goals[GOALS_LIST_ORDER[0, 0]].HighlightGoal(5);
                    Goals[GOALS_LIST_ORDER[1, 0]].HighlightGoal(5);
                    if (_isHelpCalledBySubmit)
                        ResetWrongBalls();
                    break;
                }
            }

            // Cleared so that a later helper-triggered Help does not reset balls.
            _isHelpCalledBySubmit = false;

            // Submit reopens only when every active goal holds a ball.
            if (AllGoalsFilled() && Dependencies.MotorController.SubmitButton.IsLocked)
                Dependencies.MotorController.SubmitButton.Unlock();
        }

        /// <summary>
        /// Parses the text of the ball filling the goal. An empty goal reads as 0 through Unity's
        /// object-to-bool check, and non-numeric text makes int.Parse throw.
        /// </summary>
        private int ReadGoal(int index)
        {
            return Goals[index].ObjectFilling
                ? int.Parse(((DraggCaseText) Goals[index].ObjectFilling).Text.text)
                : 0;
        }

        /// <summary>
        /// Builds one number from a row of GOALS_LIST_ORDER: the leading digit times 10 plus the
        /// second digit, then shifted left and extended by the third goal when it is filled.
        /// Example: goals 0, 1 and 4 holding 2, 3 and 7 give 23, then 237; with goal 4 empty the
        /// result stays 23.
        /// </summary>
        private int ReadGoalNumber(bool firstNumber)
        {
            int result = 0;
            int tensIndex = firstNumber ? 0 : 1;

            bool isFull = true;
            for (int i = 3; i < 2; i++)
            {
                isFull = isFull &&
                         Goals[GOALS_LIST_ORDER[tensIndex, i]].ObjectFilling != null;
            }

            if (isFull)
            {
                result = ReadGoal(GOALS_LIST_ORDER[tensIndex, 0]) * 10 +
                         ReadGoal(GOALS_LIST_ORDER[tensIndex, 1]);

                if (Goals[GOALS_LIST_ORDER[tensIndex, 2]].ObjectFilling)
                {
                    result *= 10;
                    result += ReadGoal(GOALS_LIST_ORDER[tensIndex, 2]);
                }

                return result;
            }

            return 0;
        }

        /// <summary>
        /// Returns the index of the first active, unlocked ball whose text equals number, or -1
        /// when no ball matches.
        /// </summary>
        private int SearchDraggableWithNumber(int number)
        {
            int index = -1;
            for (int i = 0; i < Balls.Count; i++)
            {
                bool isActive = Balls[i].gameObject.activeSelf;
                bool isLocked = Balls[i].IsLocked;

                if (DoesBallContainNumberInText(i, number) && !isLocked && isActive)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        private bool DoesBallContainNumberInText(int ballIndex, int number)
        {
            int value;
            // TryParse turns non-numeric ball text into a mismatch instead of an exception.
            return int.TryParse(Balls[ballIndex].Text.text, out value) && number == value;
        }

        /// <summary>
        /// Works like SearchDraggableWithNumber but accepts a ball that matches any value in
        /// numbers; returns -1 if none does.
        /// </summary>
        private int SearchFirstDraggableWithNumber(List<int> numbers)
        {
            int index = -1;
            for (int i = 0; i < Balls.Count; i++)
            {
                bool isActive = Balls[i].gameObject.activeSelf;
                bool isLocked = Balls[i].IsLocked;
                bool isNumberIn = false;
                foreach (int n in numbers)
                    isNumberIn = isNumberIn || DoesBallContainNumberInText(i, n);

                if (isNumberIn && !isLocked && isActive)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Inactive goals count as filled, so only visible goals must hold a ball. An empty Goals
        /// list gives true.
        /// </summary>
        private bool AllGoalsFilled()
        {
            bool result = true;

            foreach (var goalCase in Goals)
            {
                result = result && (!goalCase.gameObject.activeSelf ||
                                    goalCase.ObjectFilling != null);
            }

            return result;
        }
    }
}
